// Stand-in for the game's telemetry service (script_apiHandler posts to it), which can't be had here.
// It listens on loopback only: POST /open_game_session answers a new session id (a number, a new one
// each time); POST /submit_purchases and /close_game_session record what they get.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Telemetry
{
    public class TelemetryServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        int lastSessionId;

        // Every post it took: path and body, in order.
        public List<(string path, string body)> Received { get; } = new List<(string, string)>();

        public string Url { get; }

        public TelemetryServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}";
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                string path = context.Request.Url.AbsolutePath;
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string answer = "ok";
                lock (Received)
                {
                    if (context.Request.HttpMethod != "POST") context.Response.StatusCode = 405;
                    else if (path == "/open_game_session") answer = (++lastSessionId).ToString();
                    else if (path != "/submit_purchases" && path != "/close_game_session") context.Response.StatusCode = 404;
                    if (context.Response.StatusCode == 200) Received.Add((path, body));
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
