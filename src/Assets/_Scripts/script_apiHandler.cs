/*
 * Sends JSON telemetry strings to three endpoints under a configurable host, each as a
 * fire-and-forget coroutine started by a public post_ method. Every request is a raw UTF-8 body
 * sent with a JSON content type, and the outcome is only written to the Unity log, except for
 * opening a session. On success, that call parses the response body as an integer session id and
 * saves it as JSON in a file.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class script_apiHandler : MonoBehaviour {
    [SerializeField] string host = "https://telemetry.example";

    private void Awake() {
    }

    public void post_weaponPurchases(string payload) {
        StartCoroutine(PostGeneric($"{host}/submit_purchases", payload, "Posted weapon purchases", "Failed to post weapon purchases"));
    }

    public void post_gameStart(string payload) {
        StartCoroutine(PostGameSession($"{host}/open_game_session", payload));
    }

    public void post_gameEnd(string payload) {
        StartCoroutine(PostGeneric($"{host}/close_game_session", payload, "Successfully ended game session", "Failed to end game session"));
    }

    IEnumerator PostGeneric(string url, string payload, string successMessage, string errorMessage) {
        var encoding = new UTF8Encoding();
        var bytes = encoding.GetBytes(payload);

        // The raw upload handler set next replaces the form body given here, so only the payload
        // bytes are sent.
        var www = UnityWebRequest.Post(url, "POST");

        www.uploadHandler = new UploadHandlerRaw(bytes);

        // Overrides the form content type that Post sets.
        www.SetRequestHeader("Content-Type", "application/json");

        yield return www.SendWebRequest();

        if(www.result != UnityWebRequest.Result.Success) {
            Debug.Log($"{errorMessage}:::::{www.error}");
        } else {
            Debug.Log(successMessage);
            yield return www.result;
        }
    }

    IEnumerator PostGameSession(string url, string payload) {
        var encoding = new UTF8Encoding();
        var bytes = encoding.GetBytes(payload);

        var www = UnityWebRequest.Post(url, "POST");

        www.uploadHandler = new UploadHandlerRaw(bytes);

        www.SetRequestHeader("Content-Type", "application/json");

        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success) {
            Debug.Log($"{www.error}");
        } else {
            GameSession session = new GameSession();
            // The response text must be a plain integer; any other text throws here, which ends
            // the coroutine before the file is written.
            session.id = Convert.ToInt32(www.downloadHandler.text);
            // Overwrites the file on each successful open, e.g. a response of "42" is stored as
            // {"id":42}.
            File.WriteAllText($"{Application.dataPath}/session_id.txt", JsonUtility.ToJson(session));
        }
    }

    class GameSession {
        public int id;
    }
}
