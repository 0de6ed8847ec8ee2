/*
 * Stores one GameSave as JSON in the persistent data folder. Awake loads a template save from
 * streaming assets into State.BlankSave, and writes it out as the save file when no save exists
 * yet. Each unlock or rank-up method reads the file again, changes one entry and writes the whole
 * save back, so nothing is cached between calls.
 */
using System;
using System.IO;
using UnityEngine;

public class SaveManager : MonoBehaviour {
    private void Awake() {
        State.BlankSave = JsonUtility.FromJson<GameSave>(File.ReadAllText(Application.streamingAssetsPath + "/gameSave.json"));
        // An existing save is left as it is; a missing file gets a copy of the template.
        if (!File.Exists(Application.persistentDataPath + FileLocations.GameSave)) {
            Debug.Log("Creating Game Save File");
            string json = JsonUtility.ToJson(State.BlankSave);
            File.WriteAllText(Application.persistentDataPath + FileLocations.GameSave, json);
        }
    }

    public GameSave CurrentSave() {
        GameSave save = new GameSave();
        save = JsonUtility.FromJson<GameSave>(File.ReadAllText(Application.persistentDataPath + FileLocations.GameSave));
        return save;
    }

    public void UnlockMap(int mapID) {
        GameSave save = CurrentSave();
        // mapID indexes mapsUnlocked directly, so it must fall inside the array length that came
        // from the template.
        save.mapsUnlocked[mapID] = true;
        Debug.Log("From Save Manager. Unlocked map: " + mapID);
        SaveGame(save);
    }

    public void UnlockHero(HeroType hero) {
        GameSave save = CurrentSave();
        save.heroList[hero.heroID] = true;
        Debug.Log("From Save Manager. Unlocked Hero: " + hero.name);
        SaveGame(save);
    }

    public void RankUpHero(HeroType hero) {
        GameSave save = CurrentSave();
        int newRank = save.heroRank[hero.heroID] + 1;
        save.heroRank[hero.heroID] = newRank;
        // The costume index is newRank - 2. Ranking up from 1 to 2 unlocks costumes[0], and from 2
        // to 3 unlocks costumes[1].
        save.costumeList[hero.costumes[newRank - 2].costumeID] = true;
        SaveGame(save);
    }

    public void SetLaunchSequencePlanet(MapType planet) {
        GameSave save = CurrentSave();
        save.launchSequence_planet = planet;
        SaveGame(save);
    }

    public void SaveGame(GameSave gameSave) {
        File.WriteAllText(Application.persistentDataPath + FileLocations.GameSave, JsonUtility.ToJson(gameSave));
    }
}

public static class FileLocations {
    public static string GameSave = "/gameSave.json";
}

[Serializable]
public class GameSave {
    public bool[] mapsUnlocked;
    public bool[] introCutscenePlayed;
    public bool[] exitCutscenePlayed;
    public int[] heroExperience;
    public int[] heroRank;
    public bool[] heroList;
    public bool[] costumeList;
    public MapType launchSequence_planet;
}
