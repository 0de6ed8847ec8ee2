/*
 * Drives the boss fight and the boss items. The first test reaches wave 15 and checks that the
 * boss intro hides the game, that ending it spawns the boss with its music, and that the kill
 * cutscene ends the fight, unlocks rewards, returns to the hub and closes the telemetry session.
 * The second test covers the grenade's blast radius, the enemy spawner's cap and the boss
 * healthbar's trailing slider.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BossTests
{
    [Fact]
    public void Boss_IntroHidesTheGameBossSpawnsWithMusicAndTheKillUnlocksTheRewards()
    {
        Play.Map();
        // Waits until the telemetry session id has been written, since the close posted at the end
        // must carry that same id.
        Play.Until(() => System.IO.File.Exists(Play.Folder + "/session_id.txt"));
        Play.ToFirstWave();
        Globals global = Play.Global;
        script_spawnAI spawnAI = Play.Find<script_spawnAI>("Spawn AI");
        // Restarting at wave 14 and pressing Back on pad 1 advances to wave 15, where the boss
        // intro appears.
        spawnAI.WaveRestart(14);
        Play.Input("wait 1", "press Back 1", "wait 2");
        Assert.Equal(15, spawnAI.currentWave);
        script_bossIntro intro = Object.FindObjectOfType<script_bossIntro>();
        Assert.True(global.boss_inBossFight);
        Assert.True(global.hidePlayer);
        Assert.False(Play.Find<Camera>("Camera").enabled);
        Assert.False(Play.Find<Canvas>("HUD").enabled);
        Assert.Equal("Sand Worm", Play.Find<TextMeshProUGUI>("Boss Name").text);

        intro.AnimationEnd();
        Assert.Equal(new Vector3(0, 0, 6), spawnAI.bossObject.transform.position);
        Assert.True(GameObject.Find("Music").GetComponents<AudioSource>()[3].isPlaying);
        Assert.True(Play.Find<Camera>("Camera").enabled);
        Assert.False(global.hidePlayer);
        Play.Frames(1);
        Assert.True(intro == null);

        // The kill cutscene is a new Boss Intro instance, so its spawn AI reference is set by hand
        // before KillAnimationEnd runs.
        script_bossIntro killCutscene = Object.Instantiate(Scenes.GetPrefab("Boss Intro"), Vector3.zero, Quaternion.identity).GetComponent<script_bossIntro>();
        killCutscene.spawnAIReference = spawnAI;
        killCutscene.KillAnimationEnd();
        Assert.False(global.boss_inBossFight);
        Assert.False(GameObject.Find("Boss Healthbar"));
        Assert.False(GameObject.Find("Music").GetComponents<AudioSource>()[3].isPlaying);
        Assert.True(Play.Save().mapsUnlocked[1]);
        Assert.True(Play.Save().heroList[1]);
        Assert.Equal(2, NotificationController.noticeQueue.Count);
        Play.Frames(120);
        Assert.Equal("map_hub", SceneManager.GetActiveScene().name);
        string session = System.IO.File.ReadAllText(Play.Folder + "/session_id.txt");
        // The telemetry server answers on its own task, so the test polls until the close post,
        // with the session id as its body, has arrived.
        Play.Until(() => Play.Telemetry.Received.Contains(("/close_game_session", session)));
    }

    [Fact]
    public void Boss_GrenadeHurtsOnlyPlayersInRangeSpawnerAddsEnemiesUnlessTooManyHealthbarTrails()
    {
        Play.Map(players: 2);
        Play.ToFirstWave();
        Globals global = Play.Global;
        // Player 2 is moved ten units away so only player 1 is inside the grenade's blast.
        global.player[1].transform.position = new Vector3(10, 0, 0);
        GameObject grenade = Object.Instantiate(Scenes.GetPrefab("Boss Grenade"), global.player[0].transform.position, Quaternion.identity);
        GameObject wall = new GameObject("Wall") { tag = "Wall" };
        // Touching a Wall-tagged collider sets the grenade off, costing player 1 ten health and
        // the round its flawless status.
        grenade.SendMessage("OnTriggerEnter", wall.AddComponent<Collider>());
        Assert.Equal(90f, global.player_health[0]);
        Assert.Equal(100f, global.player_health[1]);
        Assert.False(global.flawlessRound);
        Assert.NotNull(GameObject.Find("Tiny Explosion(Clone)"));

        int enemies = GameObject.FindGameObjectsWithTag("Enemy").Length;
        Object.Instantiate(Scenes.GetPrefab("Boss Enemy Spawner"), Vector3.zero, Quaternion.identity);
        Assert.InRange(GameObject.FindGameObjectsWithTag("Enemy").Length - enemies, 2, 3);
        Play.Frames(2);
        Assert.Null(Object.FindObjectOfType<script_bossItem_enemySpawner>());
        // With twenty more enemies present, a new spawner adds none.
        for (int i = 0; i < 20; i++)
        {
            new GameObject("Enemy") { tag = "Enemy" };
        }
        enemies = GameObject.FindGameObjectsWithTag("Enemy").Length;
        Object.Instantiate(Scenes.GetPrefab("Boss Enemy Spawner"), Vector3.zero, Quaternion.identity);
        Assert.Equal(enemies, GameObject.FindGameObjectsWithTag("Enemy").Length);

        global.hud_displayBossHealthbar("Sand Worm");
        global.hud_updateBossHealthbarColor(new Color(1, 0, 0));
        global.hud_updateBossHealthbar(0.4f);
        // After three frames the trail slider has only partly followed the health drop to 0.4;
        // within 120 more frames it has caught up.
        Play.Frames(3);
        Slider trail = GameObject.Find("Health Trail").GetComponent<Slider>();
        Assert.InRange(trail.value, 0.01f, 0.39f);
        Play.Frames(120);
        Assert.Equal(0.4f, trail.value, 2);
        Assert.Equal(1f, Play.Find<Image>("Health Background").color.r);
        Assert.False(GameObject.Find("Wave Counter"));
    }
}
