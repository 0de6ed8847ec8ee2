/*
 * Spawned explosion effect. On Awake it adds camera shake sized by its type flags and plays a tiny
 * or mid explosion sound. On Start it spawns a damage collision box and hands that box the damage
 * and shooter id, so both values must be set before Start runs. The object removes itself after
 * three seconds.
 */
using UnityEngine;
public class script_explosion : MonoBehaviour
{
    
    private Globals global;
    public GameObject collisionBox;
    public int idOfPlayerWhoShot;
    public float damage;
    
    [SerializeField] private bool small;            //Type
    [SerializeField] private bool mid;              //Type
    [SerializeField] private bool tinySound;        //SoundEffect
    

    private void Awake()
    {
        global = GameObject.Find("Globals").GetComponent<Globals>();
        
        
        //Screenshake
        if (global.camera_enableScreenShakeFromGuns)
        {
            // mid wins over small; with neither flag set, the large 1.5 shake is added.
            if (mid == true)            global.camera_cameraShake += 0.2f;      //Mid
            else if (small == true)     global.camera_cameraShake += 0.08f;     //Small
            else                        global.camera_cameraShake += 1.5f;      //Big
        }

        if (tinySound == true)  global.soundControl_playExplosion_tiny();
        else                    global.soundControl_playExplosion_mid();
    }
    void Start()
    {
        Invoke("destroySelf", 3f);

        Vector3 colPos = transform.position;
        // The collision box always sits at y=0 with no rotation, whatever the explosion's height.
        colPos.y = 0f;
        Quaternion colRotation = Quaternion.Euler(0f,0f,0f);
        
        GameObject coll = Instantiate(collisionBox,colPos,colRotation);
        coll.GetComponent<script_explosionDamageEnemy>().damage = damage;
        coll.GetComponent<script_explosionDamageEnemy>().idOfPlayerWhoShotMe = idOfPlayerWhoShot;
    }
    void destroySelf()
    {
        Destroy(gameObject);
    }
}
