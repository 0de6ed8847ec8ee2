/*
 * Drives the hub with pad input: joining, the hero and costume select, its rank bar, and the
 * hologram map select. UnlockInSave reads the save, applies a change and writes it back through
 * the save manager. Most tests then reload map_hub so the hub starts from the edited save.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HubTests
{
    static void UnlockInSave(System.Action<GameSave> change)
    {
        GameSave save = Play.Save();
        change(save);
        Play.Global.saveManager.SaveGame(save);
    }

    [Fact]
    public void HubJoining_PadAJoinsWithFirstHeroEmptyCostumeFistsAndNoCash()
    {
        Play.Hub();
        // The first A on a pad joins. Here pad 2 becomes player 0, so controller ids and player
        // slots are separate numbers.
        Play.Input("wait 2", "press A 2", "wait 2");

        Globals global = Play.Global;
        Assert.Equal(1, global.playerCount);
        Assert.Equal(1, global.playerAssignment.playerCount);
        Assert.Equal(2, global.playerAssignment.playerControllerID[0]);
        GameObject player = global.player[0];
        Assert.Equal(GameObject.Find("Player Spawn").transform.position, player.transform.position);
        Assert.Same(global.lib_heroes[0], global.player_hero[0]);
        Assert.Equal("0. costume_empty", global.player_costume[0].name);
        Assert.Same(global.lib_weapons[0], global.player_weaponSelected[0]);
        Assert.Equal(0f, global.player_cash[0]);

        // Holding right on pad 2 for 30 frames moves the player, and the camera follows it on x.
        Play.Input("axis Horizontal 2 1", "wait 30", "axis Horizontal 2 0", "wait 1");
        Vector3 camera = GameObject.Find("Camera").transform.position;
        Assert.Equal(player.transform.position.x, camera.x, 2);

        // Pad 2 is already joined, so of these two presses only pad 3 adds a player, as player id
        // 1.
        Play.Input("press A 2", "press A 3", "wait 2");
        Assert.Equal(2, global.playerCount);
        Assert.Equal(1, global.player[1].GetComponent<script_playerController>().playerID);
        Assert.Same(global.player[1].GetComponent<script_playerController>(), global.playerController[1]);
    }

    [Fact]
    public void HeroSelect_BrowsesRefusesLockedSelectsAndTheChoiceGoesIntoTheMap()
    {
        Play.Hub();
        UnlockInSave(save => save.costumeList[1] = true);
        SceneManager.LoadScene("map_hub");
        // On pad 1, the first A joins and the second opens the hero select.
        Play.Input("wait 2", "press A 1", "wait 2", "press A 1", "wait 2");
        Globals global = Play.Global;
        Assert.True(global.hub_heroSelectOpen[0]);
        Assert.Equal("0. Astronaut", Play.Find<TextMeshProUGUI>("Hero Name P1").text);

        Play.Input("axis Dpad Vertical 1 1", "wait 2", "axis Dpad Vertical 1 0", "wait 1");
        Assert.Equal("LOCKED", Play.Find<TextMeshProUGUI>("Hero Name P1").text);
        Assert.Equal("Hero Locked", Play.Find<TextMeshProUGUI>("Rank P1").text);
        // A on a locked hero leaves the select open.
        Play.Input("press A 1", "wait 2");
        Assert.True(global.hub_heroSelectOpen[0]);

        Play.Input("axis Dpad Vertical 1 -1", "wait 2", "axis Dpad Vertical 1 0", "wait 1");
        Play.Input("axis Dpad Horizontal 1 1", "wait 2", "axis Dpad Horizontal 1 0", "wait 1");
        Assert.Equal("Visor", Play.Find<TextMeshProUGUI>("Costume Name P1").text);
        Play.Input("press A 1", "wait 2");
        Assert.False(global.hub_heroSelectOpen[0]);
        Assert.False(GameObject.Find("Hero Select Player 1"));

        File.WriteAllText(Play.Folder + "/map_name.txt", "Desert Outpost");
        // The costume chosen in the hub and the single player carry over into map_desert.
        SceneManager.LoadScene("map_desert");
        Assert.Equal("1. costume_astronaut_visor", Play.Global.player_costume[0].name);
        Assert.Equal(1, Play.Global.playerCount);
    }

    [Fact]
    public void HeroSelect_BClosesAndRankBarShowsProgressToTheNextRank()
    {
        Play.Hub();
        UnlockInSave(save => { save.heroRank[0] = 2; save.heroExperience[0] = 1750; });
        SceneManager.LoadScene("map_hub");
        Play.Input("wait 2", "press A 1", "wait 2", "press A 1", "wait 60");
        Assert.Equal("<color=#4caf50>Rank II</color>", Play.Find<TextMeshProUGUI>("Rank P1").text);
        // Rank II with 1750 experience shows 750/1500 and a half-full bar. This fits rank II
        // spanning 1000 to 2500 experience, the same bound at which 2600 reaches rank 3 in
        // GlobalsTests.
        Assert.Equal("<color=#4caf50>750/1500</color>", Play.Find<TextMeshProUGUI>("Rank Progress P1").text);
        Assert.Equal(0.5f, GameObject.Find("Rank Bar").GetComponent<UnityEngine.UI.Slider>().value, 1);

        Play.Input("press B 1", "wait 2");
        Assert.False(Play.Global.hub_heroSelectOpen[0]);
    }

    [Fact]
    public void MapSelect_HologramOpenBrowsePickLoadsTheMap()
    {
        Play.Hub();
        UnlockInSave(save => save.mapsUnlocked[1] = true);
        Play.Input("wait 3", "press A 1", "wait 2");
        // Joining alone does not show the hologram; after moving up for 20 frames it appears, and
        // A opens the map select.
        Assert.False(GameObject.Find("Hologram"));

        Play.Input("axis Vertical 1 1", "wait 20", "axis Vertical 1 0", "wait 1");
        Assert.True(GameObject.Find("Hologram"));
        Play.Input("press A 1", "wait 2");
        Assert.True(Play.Global.hub_mapSelect_open);
        Assert.Equal("Desert Outpost", Play.Find<TextMeshProUGUI>("Map Name").text);

        Play.Input("axis Dpad Horizontal 1 1", "wait 2", "axis Dpad Horizontal 1 0", "wait 1");
        Play.Input("axis Dpad Horizontal 1 1", "wait 2", "axis Dpad Horizontal 1 0", "wait 1");
        Assert.Equal("Ice Station", Play.Find<TextMeshProUGUI>("Map Name").text);
        Play.Input("press B 1", "wait 2");
        Assert.False(Play.Global.hub_mapSelect_open);
        Assert.False(GameObject.Find("Map Select Menu"));

        // Reopening, stepping right once and pressing A loads map_ice within 120 frames. The map
        // name is recorded both in map_name.txt and in the save's launch planet.
        Play.Input("press A 1", "wait 2", "axis Dpad Horizontal 1 1", "wait 2", "axis Dpad Horizontal 1 0", "press A 1", "wait 120");
        Assert.Equal("map_ice", SceneManager.GetActiveScene().name);
        Assert.Equal("Ice Station", File.ReadAllText(Play.Folder + "/map_name.txt"));
        Assert.Equal("Ice Station", Play.Save().launchSequence_planet.mapName);
    }
}
