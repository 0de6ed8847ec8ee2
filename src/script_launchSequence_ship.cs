/*
 * Plays the ship landing. After a 1.5 second delay, the falling ship drops at fallSpeed until it
 * reaches y=0. HitGround then spawns an explosion and hides the falling ship. It places a grounded
 * ship copy and registers it as every player's store. Players are shown again, and this object is
 * destroyed ten seconds later.
 */
using UnityEngine;

public class script_launchSequence_ship : MonoBehaviour
{

    [SerializeField] private GameObject fallingShipObject;
    [SerializeField] private GameObject shipObject;
    [SerializeField] private GameObject explosionObject;
    private Globals global;


    private float delayTime = 1.5f;





    private float fallSpeed = 30f;

    private bool explosionCreated;
    private void Awake()
    {
        // Starts at the player spawn point, with players hidden until landing.
        gameObject.transform.position = GameObject.Find("Player Spawn").transform.position;
        global = GameObject.Find("Globals").GetComponent<Globals>();
        global.launchSequence_playersShowing = false;
    }
    // Update is called once per frame
    void Update()
    {
        // explosionCreated stops all further updates, so HitGround runs only once.
        if (!explosionCreated) RunningUpdate();
    }

    void RunningUpdate()
    {
        delayTime -= Time.deltaTime;
        if (delayTime > 0f) return;

        // Example: from y=30 at 30 units per second, the ship reaches the ground about one second
        // after the delay.
        if (fallingShipObject.transform.position.y > 0f)
        {
            Vector3 pos = fallingShipObject.transform.position;
            pos.y -= fallSpeed * Time.deltaTime;
            fallingShipObject.transform.position = pos;
        }
        else
        {
            HitGround();
        }

    }

    void HitGround()
    {
        explosionCreated = true;
        Instantiate(explosionObject, transform.position, transform.rotation);
        global.launchSequence_playersShowing = true;
        Invoke("DestroySelf", 10f);

        fallingShipObject.SetActive(false);


        Vector3 shipPos = transform.position;
        // The store copy is placed on the ground below this object, not at the falling ship's
        // position.
        shipPos.y = 0f;
        GameObject copyShip = Instantiate(shipObject, shipPos, Quaternion.Euler(Vector3.zero));

        global.reference_store = copyShip;
        global.SetStoreReferenceForAllPlayers();

    }

    void DestroySelf()
    {
        Destroy(gameObject);
    }
}
