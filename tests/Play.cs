using System;
using System.IO;
using Telemetry;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Starts the game the example's way, with a run folder of its own, and plays typed input.
public static class Play
{
    public static readonly TelemetryServer Telemetry = new TelemetryServer();
    public static string Folder;

    public static Globals Global => State.Global;

    public static void Fresh(string telemetryUrl = null)
    {
        // Every start gets its own temporary folder, so saves and session files never mix between
        // tests.
        Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        Scenes.Setup(Folder, telemetryUrl ?? Telemetry.Url);
        // The notice queue is static and outlives scene loads.
        NotificationController.noticeQueue.Clear();
        // The slow-motion and pause tests leave the time scale changed.
        Time.timeScale = 1;
        // A fixed seed makes random picks repeat on every run.
        UnityEngine.Random.InitState(1);
    }

    // A fresh start in the hub.
    public static void Hub()
    {
        Fresh();
        SceneManager.LoadScene("map_hub");
    }

    // A fresh start in a map, with the given number of pad players (pads 1, 2, ...).
    public static void Map(int players = 1, string scene = "map_desert", string telemetryUrl = null)
    {
        Fresh(telemetryUrl);
        Scenes.Round.playerCount = players;
        for (int i = 0; i < 4; i++)
        {
            // All four slots are filled so the map can read any of them, whatever the player
            // count. Pads are numbered from 1.
            Scenes.Round.playerControllerID[i] = i + 1;
            Scenes.Round.playerUsingController[i] = true;
            Scenes.Round.playerHero[i] = Resources.Load<HeroType>("Heroes/0. Astronaut");
            Scenes.Round.playerCostume[i] = Resources.Load<CostumeType>("Costumes/0. costume_empty");
        }
        Scenes.Round.gameLoaded = false;
        // A map start reads its name from this file.
        File.WriteAllText(Folder + "/map_name.txt", "Desert Outpost");
        SceneManager.LoadScene(scene);
    }

    public static void Input(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
        }
    }

    public static void Frames(int count) => Input("wait " + count);

    // Runs frames until the condition holds (web requests answer in real time).
    public static void Until(Func<bool> condition, float seconds = 10)
    {
        // Wall-clock time, because the condition waits on real requests, not on frames.
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            Host.Step();
            // Gives background requests time to answer between steps.
            System.Threading.Thread.Sleep(2);
        }
    }

    // Everything the game logs from here on.
    public static StringWriter Log()
    {
        StringWriter log = new StringWriter();
        // Console output goes to the returned writer until someone sets it again.
        Console.SetOut(log);
        return log;
    }

    // Past the launch cutscene, every player ready: the first wave runs.
    public static void ToFirstWave()
    {
        Frames(400);
        // Back from each joined pad marks that player ready. Pads run from 1 to playerCount.
        for (int i = 1; i <= Global.playerCount; i++)
        {
            Input("press Back " + i);
        }
        Frames(2);
    }

    /// <summary>
    /// Throws NullReferenceException when no object has that name.
    /// </summary>
    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Reads the file again on every call, so each call gives a new copy.
    /// </summary>
    public static GameSave Save() => JsonUtility.FromJson<GameSave>(File.ReadAllText(Folder + "/gameSave.json"));
}
