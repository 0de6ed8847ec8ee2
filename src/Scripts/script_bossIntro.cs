/*
 * Plays a boss cutscene through its own child camera and canvas. Awake plays the cutscene sound,
 * disables every camera and canvas in the scene, turns off post-processing and hides the player,
 * then re-enables only its own children. AnimationEnd spawns the boss, hands it to script_spawnAI
 * and starts the boss music. KillAnimationEnd instead reports the boss's death to script_spawnAI.
 * Both then destroy the cutscene camera and canvas, re-enable the scene's cameras and canvases,
 * restore post-processing and player visibility, and destroy this object.
 */
using UnityEngine;

public class script_bossIntro : MonoBehaviour {
    /// <summary>
    /// These three fields are hidden from the inspector, so they must be assigned from code before
    /// an animation end runs.
    /// </summary>
    [HideInInspector]
    public GameObject bossObject;
    [HideInInspector]
    public Vector3 bossPosition;
    [HideInInspector]
    public script_spawnAI spawnAIReference;
    [SerializeField]
    private AudioClip cutsceneSound;

    private Camera animationCamera;
    private Canvas animationCanvas;
    private GameObject globalVolumeObject;

    public void Awake() {
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.Euler(Vector3.zero);

        var source = gameObject.AddComponent<AudioSource>();
        source.volume = 1;
        source.clip = cutsceneSound;
        source.playOnAwake = false;
        source.loop = false;
        source.Play();

        var cameraArray = FindObjectsOfType<Camera>();
        var canvasArray = FindObjectsOfType<Canvas>();

        foreach (var camera in cameraArray) {
            camera.enabled = false;
        }
        foreach (var canvas in canvasArray) {
            canvas.enabled = false;
        }

        GameObject.Find("Globals").GetComponent<Globals>().ActivatePostProcessing(false);

        FindObjectOfType<Globals>().hidePlayer = true;


        // The child camera and canvas are looked up after the scene-wide disable loops, so turning
        // them on here leaves only the cutscene visible.
        animationCamera = gameObject.GetComponentInChildren<Camera>();
        animationCanvas = gameObject.GetComponentInChildren<Canvas>();
        animationCanvas.enabled = true;
        animationCamera.enabled = true;
    }

    public void AnimationEnd() {
        // The boss takes this object's rotation, which Awake reset to identity.
        GameObject bossObjectSpawn = Instantiate(bossObject, bossPosition, transform.rotation);

        spawnAIReference.bossObject = bossObjectSpawn;
        FindObjectOfType<script_musicControl>().PlayBossMusic();

        Destroy(animationCamera);
        Destroy(animationCanvas);

        var cameraArray = FindObjectsOfType<Camera>();
        var canvasArray = FindObjectsOfType<Canvas>();

        foreach (var camera in cameraArray) {
            camera.enabled = true;
        }
        foreach (var canvas in canvasArray) {
            canvas.enabled = true;
        }

        GameObject.Find("Globals").GetComponent<Globals>().ActivatePostProcessing(true);

        FindObjectOfType<Globals>().hidePlayer = false;

        Destroy(gameObject);
    }

    public void KillAnimationEnd() {
        spawnAIReference.BossKilledAnimationEnd();

        Destroy(animationCamera);
        Destroy(animationCanvas);

        var cameraArray = FindObjectsOfType<Camera>();
        var canvasArray = FindObjectsOfType<Canvas>();

        foreach (var camera in cameraArray) {
            camera.enabled = true;
        }
        foreach (var canvas in canvasArray) {
            canvas.enabled = true;
        }

        GameObject.Find("Globals").GetComponent<Globals>().ActivatePostProcessing(true);

        FindObjectOfType<Globals>().hidePlayer = false;

        Destroy(gameObject);
    }
}
