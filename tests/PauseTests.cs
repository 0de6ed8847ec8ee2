/*
 * Pauses a running desert map and checks the slow-down to a full stop while the blur rises, then
 * resumes. It then exits through the pause menu so the game is written to the run folder. Finally
 * it reloads the map with gameLoaded set and checks that cash, weapon, ammo, upgrade and wave come
 * back.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PauseTests
{
    /// <summary>
    /// Reads the private depthOfFieldValue of the pause blur by reflection and returns its focal
    /// length: 300 once paused, 1 after resuming.
    /// </summary>
    static float Blur() => ((DepthOfField)typeof(script_pauseBlur).GetField("depthOfFieldValue", BindingFlags.NonPublic | BindingFlags.Instance)
        .GetValue(Play.Find<script_pauseBlur>("Global Volume"))).focalLength.value;

    [Fact]
    public void Pause_SlowsToAStopMenuResumesAndExitSavesThenTheMapResumesIt()
    {
        Play.Map();
        Play.Frames(400);
        Globals global = Play.Global;
        Play.Input("press Start 1", "wait 3");
        Assert.True(global.world_gamePaused);
        Assert.True(GameObject.Find("Pause Menu"));
        Assert.False(GameObject.Find("Game Running"));
        Play.Frames(120);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(300f, Blur());

        Play.Input("press Menu B", "wait 120");
        Assert.False(global.world_gamePaused);
        Assert.Equal(1f, Time.timeScale);
        Play.Frames(6 * 60);
        Assert.Equal(1f, Blur());

        global.player_cash[0] = 777;
        global.playerController[0].receiveWeapon(global.lib_weapons[11]);
        global.player_ammo[0, 1] = 33;
        global.player_weaponUpgrades_damage[0, 0] = 2;
        Play.Find<script_spawnAI>("Spawn AI").WaveRestart(5);
        // The axis goes to 1 for one frame and back to 0, so the selection moves a single step
        // down, onto Exit.
        Play.Input("press Start 1", "wait 30", "axis Menu Vertical 1", "wait 1", "axis Menu Vertical 0");
        Assert.Equal("button_selected", Play.Find<Image>("Exit Button").sprite.name);
        Play.Input("press Menu A", "wait 120");
        Assert.Equal("map_hub", SceneManager.GetActiveScene().name);
        Assert.True(File.Exists(Play.Folder + "/lastGame_gameInfo"));

        Scenes.Round.gameLoaded = true;
        SceneManager.LoadScene("map_desert");
        Play.Frames(10);
        // Read again so the assertions look at the Globals of the freshly loaded map.
        global = Play.Global;
        Assert.Equal(777f, global.player_cash[0]);
        Assert.Same(global.lib_weapons[11], global.player_weaponInventory[0, 0]);
        Assert.Equal(33, global.player_ammo[0, 1]);
        Assert.Equal(2, global.player_weaponUpgrades_damage[0, 0]);
        Assert.Equal(5, Play.Find<script_spawnAI>("Spawn AI").currentWave);
        // Scenes.Round outlives this test, so the flag is cleared to keep a later load from
        // reading this save back.
        Scenes.Round.gameLoaded = false;
    }
}
