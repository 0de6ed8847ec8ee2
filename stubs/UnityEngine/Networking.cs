// Stand-in for Unity's engine API: UnityWebRequest, sending real HTTP requests through System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone => task.IsCompleted;
    }

    public class UnityWebRequest
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        /// <summary>
        /// Each request uses a fixed ten-second timeout. Unity's UnityWebRequest.timeout defaults
        /// to zero, which means no timeout. A request that times out here ends as a ConnectionError
        /// through the catch in Send.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly string url;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }

        UnityWebRequest(string url) { this.url = url; }

        // As in Unity, the string is sent as a form; the game swaps in its own upload handler.
        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest request = new UnityWebRequest(uri);
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData));
            request.headers["Content-Type"] = "application/x-www-form-urlencoded";
            return request;
        }

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation { task = Send() };

        async Task Send()
        {
            try
            {
                ByteArrayContent content = new ByteArrayContent(uploadHandler.data);
                content.Headers.ContentType = MediaTypeHeaderValue.Parse(headers["Content-Type"]);
                HttpResponseMessage response = await client.PostAsync(url, content);
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode) result = Result.Success;
                else
                {
                    result = Result.ProtocolError;
                    error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e.InnerException?.Message ?? e.Message;
            }
        }
    }
}
