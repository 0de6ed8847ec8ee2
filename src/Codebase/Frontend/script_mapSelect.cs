/*
 * Runs the hub's map-choice menu. Awake finds the Globals object and hides the panel. Open fills
 * the list with each MapType asset under Resources/Maps whose mapID is marked unlocked in the
 * current save, then sets Globals.hub_mapSelect_open. NextMap and PreviousMap move an index that
 * stops at either end, and both refresh the name, description and thumbnail. SelectMap gives the
 * chosen map to the save manager, writes its name to map_name.txt and fades to its scene. Open
 * must run first, because the other calls index the list it fills.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class script_mapSelect : MonoBehaviour
{
    private Globals global;

    [SerializeField] private GameObject menuObject;
    [SerializeField] private TextMeshProUGUI ui_map;
    [SerializeField] private TextMeshProUGUI ui_description;
    [SerializeField] private Image ui_thumbnail;

    MapType[] lib_maps = new MapType[0];
    int selectedMap;

    private void Awake()
    {
        global = GameObject.Find("Globals").GetComponent<Globals>();
        menuObject.SetActive(false);
    }

    public void Open()
    {
        // List the unlocked maps
        MapType[] maps = Resources.LoadAll<MapType>("Maps");
        bool[] unlockedMaps = global.saveManager.CurrentSave().mapsUnlocked;
        List<MapType> mapList = new List<MapType>();
        for (int i = 0; i < maps.Length; i++)
        {
            // A mapID of -1 is skipped before it can be used as an index. Any other ID must lie
            // inside mapsUnlocked.
            if (maps[i].mapID != -1 && unlockedMaps[maps[i].mapID] == true)
            {
                mapList.Add(maps[i]);
            }
        }
        lib_maps = mapList.ToArray();
        // The index goes back to the first entry because the list may have changed since the menu
        // was last opened.
        selectedMap = 0;

        global.hub_mapSelect_open = true;
        menuObject.SetActive(true);
        UpdateMenu();
    }

    public void NextMap()
    {
        if (selectedMap < lib_maps.Length - 1)
        {
            selectedMap++;
        }
        UpdateMenu();
    }

    public void PreviousMap()
    {
        if (selectedMap > 0)
        {
            selectedMap--;
        }
        UpdateMenu();
    }

    public void SelectMap()
    {
        MapType map = lib_maps[selectedMap];
        global.saveManager.SetLaunchSequencePlanet(map);
        File.WriteAllText(Application.dataPath + "/map_name.txt", map.mapName);

        global.fadeToBlack_whereTo = map.mapSceneName;
        global.FadeToBlack();
    }

    public void Close()
    {
        global.hub_mapSelect_open = false;
        menuObject.SetActive(false);
    }

    void UpdateMenu()
    {
        ui_map.text = lib_maps[selectedMap].mapName;
        ui_description.text = lib_maps[selectedMap].mapDescription;
        ui_thumbnail.sprite = lib_maps[selectedMap].thumbnail;
    }
}
