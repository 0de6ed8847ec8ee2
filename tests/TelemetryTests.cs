/*
 * Points the game at a local TelemetryServer and checks what reaches it. The session opens with
 * the map name, a purchase is reported with its wave, and the round end closes the session with
 * the id the service returned. A second test disposes the server first and expects the refused
 * connection only to be logged, while play, the return to the hub and the save go on.
 */
using System.IO;
using System.Linq;
using Telemetry;
using Xunit;

public class TelemetryTests
{
    [Fact]
    public void Telemetry_SessionOpensAndPurchasesAndRoundEndReachTheService()
    {
        using TelemetryServer telemetry = new TelemetryServer();
        Play.Map(telemetryUrl: telemetry.Url);
        Play.Until(() => File.Exists(Play.Folder + "/session_id.txt"));
        string session = File.ReadAllText(Play.Folder + "/session_id.txt");
        Assert.Matches("^\\{\"id\":\\d+\\}$", session);

        Play.Input("wait 401", "press A 1", "wait 2", "hold A 1", "wait 130", "release A 1", "press B 1");
        Play.ToFirstWave();
        Play.Global.player_health[0] = 0;
        Play.Until(() => telemetry.Received.Count >= 3);

        var posts = telemetry.Received.ToList();
        Assert.Equal(("/open_game_session", "{\"map\":\"Desert Outpost\"}"), posts[0]);
        Assert.Contains(("/submit_purchases", "{\"weapons\":[{\"name\":\"01. pistol_pea\",\"wave_purchased\":1,\"cheated\":false}]}"), posts);
        // The close request carries the content of session_id.txt unchanged as its body.
        Assert.Contains(("/close_game_session", session), posts);
    }

    [Fact]
    public void Telemetry_WithNoServiceTheFailureIsLoggedAndTheGameGoesOn()
    {
        TelemetryServer closed = new TelemetryServer();
        closed.Dispose();
        TextWriter console = System.Console.Out;
        StringWriter log = Play.Log();
        Play.Map(telemetryUrl: closed.Url);
        Play.Until(() => log.ToString().Contains("Connection refused"));

        Assert.False(File.Exists(Play.Folder + "/session_id.txt"));
        Play.ToFirstWave();
        Assert.NotNull(Play.Global.reference_store);
        Assert.Equal("Wave: 1", Play.Global.hud_waveCounter.text);
        Play.Input("press E", "wait 1", "press E", "wait 1");
        Play.Global.player_health[0] = 0;
        Play.Frames(60);
        // Restored before the assertions so that output goes to the real console again.
        System.Console.SetOut(console);
        Assert.Equal("map_hub", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The round-end requests begin exactly once, even with the service unreachable.
        Assert.Single(log.ToString().Split('\n'), line => line == "Beginning post end of match requests.");
        Assert.Equal(200, Play.Save().heroExperience[0]);
    }
}
