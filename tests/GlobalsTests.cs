/*
 * Covers the global game state: hero ranks and experience, map and hero unlocks with their
 * notices, the debug keys, the map start with its launch cutscene, and the older globe map select.
 * Tests edit the save through the save manager and reload scenes so the change takes effect. They
 * then advance frames and read Globals, the save and scene objects.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GlobalsTests
{
    [Fact]
    public void Ranks_SceneStartRanksUpWithNoticeAndRoundEndGivesThePoolOncePerHero()
    {
        Play.Hub();
        GameSave save = Play.Save();
        save.heroExperience[0] = 2600;
        Play.Global.saveManager.SaveGame(save);
        // The queue is emptied before the reload so the rank-up notice is the one shown.
        NotificationController.noticeQueue.Clear();
        SceneManager.LoadScene("map_hub");
        // With 2600 saved experience, one scene start sets rank 3 and unlocks costumes 1 and 2 but
        // not 3.
        Play.Frames(1);

        save = Play.Save();
        Assert.Equal(3, save.heroRank[0]);
        Assert.True(save.costumeList[1] && save.costumeList[2] && !save.costumeList[3]);
        Assert.Equal("<color=green>0. Astronaut</color> ranked up!", Play.Find<TMPro.TextMeshProUGUI>("Notice Title").text);

        Play.Map(players: 2);
        // Each debug E press adds 100 to the shared experience pool.
        Play.Input("press E", "wait 1", "press E", "wait 1");
        Assert.Equal(200, Play.Global.leveling_experiencePool);
        Play.ToFirstWave();
        Play.Until(() => File.Exists(Play.Folder + "/session_id.txt"));
        Play.Global.player_health[0] = 0;
        Play.Global.player_health[1] = 0;
        // With both players at zero health, the round ends and the hub loads within 120 frames.
        // The saved experience for hero 0 is exactly the 200 pool, even though two players were in
        // the round.
        Play.Frames(120);
        Assert.Equal("map_hub", SceneManager.GetActiveScene().name);
        Assert.Equal(200, Play.Save().heroExperience[0]);
    }

    [Fact]
    public void LevelUnlocks_MapsAndHeroWithNotices()
    {
        Play.Map();
        Play.Global.UnlockMaps();
        Play.Global.UnlockHero();
        Assert.True(Play.Save().mapsUnlocked[1]);
        Assert.True(Play.Save().heroList[1]);
        // Notices are queued in call order, map first and hero second.
        Assert.Equal(new[] { "Unlocked <color=green>Ice Station</color>", "Unlocked <color=green>1. Robot</color>" },
            NotificationController.noticeQueue.Select(n => n.title));
    }

    [Fact]
    public void DebugKeys_ResetSaveAddExperienceAddCashSpawnObjects()
    {
        Play.Map();
        Play.Global.saveManager.UnlockMap(1);
        Play.Frames(400);
        // R resets the save, relocking the map unlocked above, and E adds 100 to the pool.
        Play.Input("press R", "press E", "wait 1");
        Assert.False(Play.Save().mapsUnlocked[1]);
        Assert.Equal(100, Play.Global.leveling_experiencePool);

        Play.Input("press LeftShift", "press Return", "wait 1");
        // Shift with Return adds 99999 to the 200 starting cash.
        Assert.Equal(200 + 99999, Play.Global.player_cash[0]);

        Play.Input("press Alpha1", "wait 1");
        Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));
        // Shift is kept held across Alpha1, so the spawn key makes 100 enemies at once instead of
        // one.
        Play.Input("hold LeftShift", "press Alpha1", "wait 1", "release LeftShift");
        Assert.Equal(101, GameObject.FindGameObjectsWithTag("Enemy").Length);
        // Together, Alpha2 to Alpha5 spawn a bomb, cash, an explosion and a boss grenade.
        Play.Input("press Alpha2", "press Alpha3", "press Alpha4", "press Alpha5", "wait 2");
        Assert.True(Play.Global.bombExists);
        Assert.NotNull(GameObject.Find("Cash(Clone)"));
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.NotNull(GameObject.Find("Boss Grenade(Clone)"));
    }

    [Fact]
    public void MapStart_StatsPlayersAndLaunchCutsceneThenShipAndStore()
    {
        Play.Map(players: 2);
        Globals global = Play.Global;
        Assert.Equal(2, global.player.Length);
        Assert.Equal(100f, global.player_health[1]);
        Assert.Equal(200f, global.player_cash[1]);
        Assert.Same(global.lib_weapons[21], global.player_weaponInventory[1, 0]);
        Assert.Same(global.lib_weapons[0], global.player_weaponInventory[1, 1]);
        Assert.True(global.launchSequence_playing);

        Play.Frames(2);
        Assert.False(Play.Find<Canvas>("HUD").enabled);
        Assert.False(Play.Find<Camera>("Camera").enabled);
        Assert.False(GameObject.Find("Global Volume"));
        Assert.Equal("planet_desert", GameObject.Find("Planet").GetComponent<MeshRenderer>().material.name);

        // By 252 frames the cutscene is over and the HUD is back, but the player sprites stay
        // hidden. They appear at 402 frames, along with an explosion and the store landing at
        // ground level.
        Play.Frames(250);
        Assert.True(Play.Find<Canvas>("HUD").enabled);
        Assert.False(global.launchSequence_playing);
        Assert.False(global.launchSequence_playersShowing);
        Assert.False(global.playerController[0].playerSprite.GetComponent<SpriteRenderer>().enabled);

        Play.Frames(150);
        Assert.True(global.launchSequence_playersShowing);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        GameObject store = GameObject.Find("Store(Clone)");
        Assert.Equal(0f, store.transform.position.y);
        Assert.Same(store, global.playerController[1].storeReference);
        Assert.True(global.playerController[0].playerSprite.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void OldMapSelectScene_BrowseTurnsTheGlobeAndALoadsTheMapBGoesBack()
    {
        Play.Hub();
        Play.Global.saveManager.UnlockMap(1);
        GameObject cameraObject = null;
        // The old map select is registered as menu_mapSelect at build index 5. Its build delegate
        // creates the UI, the globe camera and two planets, and sets the script's fields by name.
        Host.RegisterScene("menu_mapSelect", 5, () =>
        {
            Scenes.Image("Fade To Black", null);
            cameraObject = Scenes.Make("Globe Camera");
            script_mapSelect_old select = Scenes.Make("Map Select").AddComponent<script_mapSelect_old>();
            Scenes.Set(select, "ui_map", Scenes.Text("Map Name", null));
            Scenes.Set(select, "ui_description", Scenes.Text("Map Description", null));
            Scenes.Set(select, "ui_thumbnail", Scenes.Image("Map Thumbnail", null));
            Scenes.Set(select, "cameraObject", cameraObject);
            Scenes.Set(select, "planetObjects", new[] { Scenes.Make("Planet 0"), Scenes.Make("Planet 1") });
        });
        SceneManager.LoadScene("menu_mapSelect");
        // Up then down on the d-pad returns to the first map; holding up for 60 frames reaches the
        // second, which moves the globe camera to x 10.
        Play.Input("wait 100", "axis Dpad Vertical 1 1", "wait 1", "axis Dpad Vertical 1 -1", "wait 3", "axis Dpad Vertical 1 0", "wait 1");
        Assert.Equal("Desert Outpost", Play.Find<TMPro.TextMeshProUGUI>("Map Name").text);
        Play.Input("axis Dpad Vertical 1 1", "wait 60", "axis Dpad Vertical 1 0", "wait 1");
        Assert.Equal("Ice Station", Play.Find<TMPro.TextMeshProUGUI>("Map Name").text);
        Assert.Equal(10f, cameraObject.transform.position.x, 1);

        Play.Input("press A 1", "wait 100");
        Assert.Equal("map_ice", SceneManager.GetActiveScene().name);
        // Picking a map writes launchSequence_planetInfo with the chosen planetID.
        Assert.Contains("\"planetID\":1", File.ReadAllText(Play.Folder + "/launchSequence_planetInfo"));

        SceneManager.LoadScene("menu_mapSelect");
        // B on pad 2 leaves the old map select for the hub.
        Play.Input("wait 10", "press B 2", "wait 100");
        Assert.Equal("map_hub", SceneManager.GetActiveScene().name);
    }
}
