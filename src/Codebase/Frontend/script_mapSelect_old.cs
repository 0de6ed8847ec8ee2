/*
 * Builds a list of the maps whose IDs are flagged unlocked in the save file, lets any of four
 * controllers step through them with the d-pad, and eases the camera and planet models toward the
 * selected map's planet. Pressing A or B starts a fade to black, and when the fade finishes the
 * chosen planet's ID and rotation are written as JSON and a scene is loaded. The selectedMap index
 * drives the UI text, the globe and the scene choice. Fade-in and fade-out share one alpha value
 * and re-schedule themselves with Invoke, so starting one cancels the other.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using System.IO;


public class script_mapSelect_old : MonoBehaviour
{
    /// <summary>
    /// Serialized with JsonUtility in loadScene, so its fields must stay public to be written out.
    /// </summary>
    private class PlanetInfo
    {
        public int planetID;
        public Quaternion planetRotation;
    }

    /// <summary>
    /// Holds only unlocked maps, in the order Resources.LoadAll returns them; selectedMap indexes
    /// it, starts at 0 and is kept within 0 to Length-1 by playerInput.
    /// </summary>
    MapType[] lib_maps;
    int selectedMap;

    /// <summary>
    /// Per-player arrays indexed 0 to 3: the d arrays mirror whether a direction is held, the T
    /// arrays latch that it was already held, and the pressed arrays are true only on the first
    /// frame of a hold.
    /// </summary>
    bool[] control_dUp = new bool[4];
    bool[] control_dDown = new bool[4];
    bool[] control_dLeft = new bool[4];
    bool[] control_dRight = new bool[4];

    bool[] control_dpad_upT = new bool[4];
    bool[] control_dpad_downT = new bool[4];
    bool[] control_dpad_leftT = new bool[4];
    bool[] control_dpad_rightT = new bool[4];

    bool[] control_dpad_up_pressed = new bool[4];
    bool[] control_dpad_down_pressed = new bool[4];
    bool[] control_dpad_left_pressed = new bool[4];
    bool[] control_dpad_right_pressed = new bool[4];

    [SerializeField] TextMeshProUGUI ui_map;
    [SerializeField] TextMeshProUGUI ui_description;
    [SerializeField] Image ui_thumbnail;

    [SerializeField] GameObject cameraObject;
    [SerializeField] GameObject[] planetObjects;
    /// <summary>
    /// Horizontal spacing between planets; the camera's target x is globeOffset times planetID, so
    /// planetID 2 gives x = 20.
    /// </summary>
    float globeOffset = 10;

    private void Awake()
    {
        MapType[] maps = Resources.LoadAll<MapType>("Maps");
        var save = new GameSave();
        string jsonString = File.ReadAllText(Application.persistentDataPath + FileLocations.GameSave);
        save = JsonUtility.FromJson<GameSave>(jsonString);
        bool[] unlockedMaps = save.mapsUnlocked;
        List<MapType> mapList = new List<MapType>();
        for(int i = 0; i < maps.Length; i++)
        {
            // Maps with ID -1 are never listed; others are kept only if the save's mapsUnlocked
            // entry at their ID is true, so IDs 0, 1 and -1 with flags {true, false} leave only
            // map 0.
            if(maps[i].mapID != -1)
            {
                if(unlockedMaps[maps[i].mapID] == true)
                {
                    mapList.Add(maps[i]);
                }
            }
        }
        lib_maps = mapList.ToArray();

        // The fade image starts fully black (alpha 1), and FadeFromBlack then fades it out.
        fadeToBlack = GameObject.Find("Fade To Black").GetComponent<Image>();
        fadeToBlack.color = fadeToBlack_color;
        FadeFromBlack();
    }

    private void Update()
    {
        // Every controller is read each frame, so any player can move the selection, and two
        // players pressing up on the same frame move it two steps.
        for(int i = 0; i < 4; i++)
        {
            playerInput(i);
        }

        updateGlobe();

        ui_map.text = lib_maps[selectedMap].mapName;
        ui_description.text = lib_maps[selectedMap].mapDescription;
        ui_thumbnail.sprite = lib_maps[selectedMap].thumbnail;
    }

    void loadScene(string sceneName)
    {
        // The planet data is written into a file under Application.dataPath before the scene
        // loads.
        PlanetInfo currentPlanetInfo = new PlanetInfo();
        currentPlanetInfo.planetID = lib_maps[selectedMap].planetID;
        currentPlanetInfo.planetRotation = lib_maps[selectedMap].planetRotation;
        string json = JsonUtility.ToJson(currentPlanetInfo);
        System.IO.File.WriteAllText(Application.dataPath + "/launchSequence_planetInfo", json);
        SceneManager.LoadScene(sceneName);
    }

    void playerInput(int id)
    {
        // Axis and button names use a 1-based player number, so id 0 reads "Dpad Vertical 1" and
        // "A 1".
        int rewiredPlayer = id + 1;
        string intString = rewiredPlayer.ToString();

        // Only a raw value of exactly 1 or -1 counts. Held over three frames, up is pressed on the
        // first frame only, and releasing it clears the latch so the next hold counts again.
        if (Input.GetAxisRaw("Dpad Vertical " + intString) == 1)
        {
            control_dUp[id] = true;
            if (control_dpad_upT[id] == false)
            {//allow for "pressing" the button
                control_dpad_up_pressed[id] = true;
                control_dpad_upT[id] = true;
            }
            else
            {
                control_dpad_up_pressed[id] = false;
            }
        }
        else
        {
            control_dUp[id] = false;
            control_dpad_upT[id] = false;
            control_dpad_up_pressed[id] = false;
        }
        if (Input.GetAxisRaw("Dpad Vertical " + intString) == -1)
        {
            control_dDown[id] = true;
            if (control_dpad_downT[id] == false)
            {//allow for "pressing" the button
                control_dpad_down_pressed[id] = true;
                control_dpad_downT[id] = true;
            }
            else
            {
                control_dpad_down_pressed[id] = false;
            }
        }
        else
        {
            control_dDown[id] = false;
            control_dpad_downT[id] = false;
            control_dpad_down_pressed[id] = false;
        }

        if (Input.GetAxisRaw("Dpad Horizontal " + intString) == -1)
        {
            control_dLeft[id] = true;
            if (control_dpad_leftT[id] == false)
            {//allow for "pressing" the button
                control_dpad_left_pressed[id] = true;
                control_dpad_leftT[id] = true;
            }
            else
            {
                control_dpad_left_pressed[id] = false;
            }
        }
        else
        {
            control_dLeft[id] = false;
            control_dpad_leftT[id] = false;
            control_dpad_left_pressed[id] = false;
        }
        if (Input.GetAxisRaw("Dpad Horizontal " + intString) == 1)
        {
            control_dRight[id] = true;
            if (control_dpad_rightT[id] == false)
            {//allow for "pressing" the button
                control_dpad_right_pressed[id] = true;
                control_dpad_rightT[id] = true;
            }
            else
            {
                control_dpad_right_pressed[id] = false;
            }
        }
        else
        {
            control_dRight[id] = false;
            control_dpad_rightT[id] = false;
            control_dpad_right_pressed[id] = false;
        }

        //process the variable right away, to prevent order of execution issues
        if(control_dpad_up_pressed[id] == true)
        {
            // Up moves to the next map and stops at the last; with 3 maps, index 2 stays at 2.
            if (selectedMap < lib_maps.Length-1)
            {
                selectedMap++;
            }
        }

        if (control_dpad_down_pressed[id] == true)
        {
            // Down moves back and stops at index 0.
            if (selectedMap > 0)
            {
                selectedMap--;
            }
        }

        // A and B only set the destination and start the fade; the scene loads once the fade
        // reaches full black.
        if(Input.GetButtonDown("A " + intString))
        {
            fadeToBlack_whereTo = lib_maps[selectedMap].mapSceneName;
            FadeToBlack();
        }
        if(Input.GetButtonDown("B " + intString))
        {
            fadeToBlack_whereTo = "map_hub";
            FadeToBlack();
        }
    }

    void updateGlobe()
    {
        Vector3 pos = cameraObject.transform.position;
        Vector3 newPos = new Vector3(globeOffset * lib_maps[selectedMap].planetID, 0, 0);
        // Moving a fraction of the remaining gap each frame eases out; at 60 fps, about 12% of the
        // distance is covered per frame.
        cameraObject.transform.position = Vector3.Lerp(pos, newPos, Time.deltaTime * 7);

        for (int i = 0; i < planetObjects.Length; i++)
        {
            // Every planet object turns toward the selected map's rotation, not just the selected
            // planet.
            planetObjects[i].transform.rotation = Quaternion.Lerp(planetObjects[i].transform.rotation, lib_maps[selectedMap].planetRotation, Time.deltaTime * 7);
        }
    }

    Color fadeToBlack_color = new Color(0, 0, 0, 1);
    float fadeToBlack_value = 1;
    float fadeToBlack_speed = 0.75f;
    string fadeToBlack_whereTo = "";
    /// <summary>
    /// Re-invokes itself after Time.deltaTime, adding deltaTime × 0.75 each call, so going from
    /// clear to black takes about 1.33 s. Cancelling both pending invokes keeps the two fades from
    /// fighting over the shared value, and a second press restarts the chain from the current
    /// alpha.
    /// </summary>
    void FadeToBlack()
    {
        CancelInvoke("FadeToBlack");
        CancelInvoke("FadeFromBlack");
        fadeToBlack_value = fadeToBlack_value + (Time.deltaTime * fadeToBlack_speed);
        if (fadeToBlack_value < 1)
        {
            Invoke("FadeToBlack", Time.deltaTime);
        }
        else
        {
            // Clamps the alpha at 1 before loading, so the screen is fully black when the scene
            // changes.
            fadeToBlack_value = 1;
            FadeToBlackComplete();
        }
        fadeToBlack_color.a = fadeToBlack_value;
        fadeToBlack.color = fadeToBlack_color;
    }

    void FadeToBlackComplete()
    {
        loadScene(fadeToBlack_whereTo);
    }

    //Fade in
    float fadeToBlack_startDelay;
    /// <summary>
    /// The start delay is 0 unless it is set, so the fade-in begins at once and lowers the alpha by
    /// deltaTime × 0.75 per call down to 0.
    /// </summary>
    void FadeFromBlack()
    {
        fadeToBlack_startDelay = fadeToBlack_startDelay - Time.deltaTime;
        if(fadeToBlack_startDelay > 0)
        {
            Invoke("FadeFromBlack", Time.deltaTime);
            return;
        }

        fadeToBlack_value = fadeToBlack_value - (Time.deltaTime * fadeToBlack_speed);
        if (fadeToBlack_value > 0)
        {
            Invoke("FadeFromBlack", Time.deltaTime);
        }
        else
        {
            fadeToBlack_value = 0;
        }
        fadeToBlack_color.a = fadeToBlack_value;
        fadeToBlack.color = fadeToBlack_color;
    }
    /// <summary>
    /// Looked up by object name in Awake, so the scene needs an object named "Fade To Black" with
    /// an Image.
    /// </summary>
    Image fadeToBlack;
}
