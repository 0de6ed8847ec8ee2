/*
 * Runs a timed launch cutscene. Awake reads the current save and sets the planet's material and
 * rotation from it. Start hides the HUD and main camera and turns off post-processing. After
 * timeAlive seconds, selfDestroy restores them, clears the playing flag, spawns the crash object
 * and removes itself.
 */
using UnityEngine;

public class script_launchSequence : MonoBehaviour
{

    [SerializeField] private float timeAlive;
    [SerializeField] private GameObject crashObject;
    [SerializeField] private GameObject planetObject;
    [SerializeField] private Material[] planetMats;

    private Camera gameCamera;
    private Canvas hud;

    private Globals global;



    private void Awake()
    {

        global = GameObject.Find("Globals").GetComponent<Globals>();

        GameSave currentSave = global.saveManager.CurrentSave();

        // planetID indexes planetMats directly, so it must be within the array's range.
        planetObject.GetComponent<MeshRenderer>().material = planetMats[currentSave.launchSequence_planet.planetID];
        planetObject.transform.rotation = Quaternion.Euler(currentSave.launchSequence_planet.cursorRotation);
    }
    void Start()
    {
        hud = GameObject.Find("HUD").GetComponent<Canvas>();
        gameCamera = GameObject.Find("Camera").GetComponent<Camera>();


        hud.enabled = false;
        gameCamera.enabled = false;

        global.ActivatePostProcessing(false);

        // Every change made in Start is undone in selfDestroy.
        Invoke("selfDestroy", timeAlive);
    }
    void selfDestroy()
    {
        hud.enabled = true;
        gameCamera.enabled = true;

        global.ActivatePostProcessing(true);
        global.launchSequence_playing = false;
        Instantiate(crashObject);

        Destroy(gameObject);
    }

    class PlanetInfo
    {
        public int planetID;
        public Quaternion planetRotation;
    }
}
