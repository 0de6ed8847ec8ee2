/*
 * Runs the wave cycle on the desert map. A two-player intermission ends once both players ready
 * up. Clearing a wave while one player is dead revives that player and shows the flawless banner.
 * Queued cash drops, and the next wave starts on the timer. The second test expects that when
 * every player dies in a boss fight, one try is spent and play restarts at wave 14 on the same
 * map.
 */
using UnityEngine;
using Xunit;

public class WaveTests
{
    [Fact]
    public void Waves_IntermissionReadyWaveEndFlawlessDeadReturnCashQueueTimer()
    {
        Play.Map(players: 2);
        Play.Frames(400);
        Globals global = Play.Global;
        script_spawnAI spawnAI = Play.Find<script_spawnAI>("Spawn AI");
        // The pattern accepts either 27 or 28 as the seconds left.
        Assert.Matches("^Intermission: 2[78]\nUp Next: 1$", global.hud_waveCounter.text);

        Play.Input("press Back 1", "wait 2");
        Assert.True(global.player_readyForWave[0]);
        Assert.True(global.playerController[0].playerReadyObject.activeSelf);
        Play.Input("press Back 2", "wait 2");
        Assert.Equal("WaveRun", spawnAI.state);
        Assert.Equal("Wave: 1", global.hud_waveCounter.text);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);

        // Set before the death so the test can check that the revived player takes usingController
        // false from Scenes.Round.
        Scenes.Round.playerUsingController[1] = false;
        global.player_health[1] = 0;
        Play.Frames(1);
        Assert.False(global.playerAlive[1]);
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            Object.Destroy(enemy);
        }
        Play.Frames(3);
        Assert.True(global.intermission);
        Assert.False(global.player_readyForWave[0]);
        Assert.True(GameObject.Find("Flawless Victory"));
        Assert.True(global.playerAlive[1]);
        Assert.Equal(100f, global.player_health[1]);
        Assert.False(global.playerController[1].usingController);

        global.addMoneyToQueue(3);
        Play.Frames(15);
        Assert.Equal(3, Object.FindObjectsOfType<script_cashMoney>().Length);

        // No one readies up here, so wave 2 and its 4 enemies start only because the intermission
        // timer runs out.
        Play.Frames(30 * 60);
        Assert.Equal("Wave: 2", global.hud_waveCounter.text);
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Assert.False(GameObject.Find("Flawless Victory"));
    }

    [Fact]
    public void Waves_InABossFightAllDeadSpendsATryAndRestartsAtWave14()
    {
        Play.Map();
        Play.ToFirstWave();
        Globals global = Play.Global;
        global.boss_inBossFight = true;
        global.player_health[0] = 0;
        Play.Frames(2);
        Assert.Equal(1, global.boss_remainingAttempts);
        Assert.Equal(14, Play.Find<script_spawnAI>("Spawn AI").currentWave);
        Assert.True(global.intermission);
        Assert.NotNull(GameObject.Find("Tries Remaining 1(Clone)"));
        Assert.True(global.playerAlive[0]);
        Assert.Equal("map_desert", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
