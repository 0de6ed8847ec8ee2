/*
 * Checks the save file in the run folder. A first start in the hub writes a blank save, each
 * SaveManager call rewrites it at once, and a save placed there before the hub loads is kept.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void SaveGame_FirstStartWritesBlankSaveAndEachChangePersists()
    {
        Play.Hub();
        GameSave save = Play.Save();
        Assert.Equal(new[] { true, false }, save.mapsUnlocked);
        Assert.Equal(new[] { 1, 1 }, save.heroRank);
        Assert.Equal("Desert Outpost", save.launchSequence_planet.mapName);

        SaveManager saveManager = Play.Global.saveManager;
        HeroType astronaut = Resources.Load<HeroType>("Heroes/0. Astronaut");
        saveManager.UnlockMap(1);
        saveManager.UnlockHero(Resources.Load<HeroType>("Heroes/1. Robot"));
        saveManager.RankUpHero(astronaut);
        saveManager.SetLaunchSequencePlanet(Resources.Load<MapType>("Maps/1. map_ice"));

        // Read again from disk, so these checks pass only if the calls above wrote the file.
        save = Play.Save();
        Assert.True(save.mapsUnlocked[1]);
        Assert.True(save.heroList[1]);
        Assert.Equal(2, save.heroRank[0]);
        Assert.True(save.costumeList[astronaut.costumes[0].costumeID]);
        Assert.Same(Resources.Load<MapType>("Maps/1. map_ice"), save.launchSequence_planet);
    }

    [Fact]
    public void SaveManager_KeepsAnExistingSaveOnStart()
    {
        Play.Fresh();
        // Starts from the save bundled in streaming assets, changed so that a kept file and a
        // replaced one can be told apart.
        GameSave played = JsonUtility.FromJson<GameSave>(File.ReadAllText(Application.streamingAssetsPath + "/gameSave.json"));
        played.heroRank[0] = 3;
        File.WriteAllText(Play.Folder + "/gameSave.json", JsonUtility.ToJson(played));
        UnityEngine.SceneManagement.SceneManager.LoadScene("map_hub");
        Assert.Equal(3, Play.Save().heroRank[0]);
    }
}
