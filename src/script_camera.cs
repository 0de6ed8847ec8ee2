using UnityEngine;

public class script_camera : MonoBehaviour
{
    private Globals global;
    private GameObject[] players = new GameObject[0];

    // Offset from the centre of the players, as the camera is placed in the scene
    private Vector3 offset;

    private void Awake()
    {
        global = GameObject.Find("Globals").GetComponent<Globals>();
        // The camera's position in the scene becomes the offset, so scenes are framed as if the
        // players were centred at the origin.
        offset = transform.position;
    }

    void Start()
    {
        Reset();
    }

    // Follow the players that are in the game now
    public void Reset()
    {
        // Holds a reference to the Globals array, so entries changed later are seen; a replaced
        // array needs another Reset.
        players = global.player;
    }

    void Update()
    {
        Vector3 centre = Vector3.zero;
        int count = 0;
        foreach (GameObject player in players)
        {
            if (player != null)
            {
                centre += player.transform.position;
                count++;
            }
        }
        // With no live players the centre stays at the origin and the camera rests at its offset.
        if (count > 0)
        {
            centre = centre * (1f / count);
        }

        // SCREEN SHAKE
        if (global.camera_cameraShake > global.camera_maxShake)
        {
            // Clamp before use so stacked shake never exceeds camera_maxShake.
            global.camera_cameraShake = global.camera_maxShake;
        }

        Vector3 shake = Vector3.zero;
        if (global.camera_enableScreenShake)
        {
            float amount = global.camera_cameraShake;
            // Shake moves only on the ground plane, up to plus or minus amount on x and z.
            shake = new Vector3(Random.Range(-amount, amount), 0f, Random.Range(-amount, amount));
        }

        transform.position = centre + offset + shake;

        // Decay runs even when shake is disabled, so turning it on later does not release stored
        // shake.
        global.camera_cameraShake -= global.camera_cameraShakeDecay * Time.deltaTime;
        if (global.camera_cameraShake < 0f)
        {
            global.camera_cameraShake = 0f;
        }
    }
}
