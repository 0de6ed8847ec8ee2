/*
 * Drives one timed bomb that is shared through Globals. Each frame it rides above the holding
 * player's head or sits on the ground, publishes its position, and counts down with a number shown
 * above it. It beeps once a second from Awake onward. When the timer runs out, it spawns an
 * explosion, clears the bomb flags in Globals, marks nearby drop-off spots as exploded and
 * destroys itself.
 */
using UnityEngine;

public class script_bomb : MonoBehaviour {
    private Globals global;
    public GameObject bombObject;
    public GameObject textObject;
    [HideInInspector]
    public float timeLeft;
    public GameObject explosionObject;

    [SerializeField]
    private float distanceAboveHead;
    [SerializeField]
    private float bombTimeBeforeExplosion;

    public AudioSource beepSound;
    private GameObject[] dropOffSpots;

    void Awake() {
        global = GameObject.Find("Globals").GetComponent<Globals>();
        dropOffSpots = GameObject.FindGameObjectsWithTag("Bomb Dropoff");
        InvokeRepeating("makeBeepSound", 0.0f, 1.0f);
    }

    void Start() {
        global.bombExists = true;
        global.bombObject = gameObject;
        timeLeft = bombTimeBeforeExplosion;
    }

    // Update is called once per frame
    void Update() {
        if (global.bombHeld) {
            //Bomb follows the persons head
            Vector3 thePlayerPosition = global.playerHoldingBomb.transform.position;
            thePlayerPosition.y += distanceAboveHead;
            bombObject.transform.position = thePlayerPosition;
        } else {
            Vector3 setToGround = bombObject.transform.position;
            // When no one holds the bomb, only its height is forced to 0.25; x and z stay where it
            // was last carried.
            setToGround.y = 0.25f;
            bombObject.transform.position = setToGround;
        }

        global.bombLocation = bombObject.transform.position;


        //timer
        timeLeft -= Time.deltaTime;


        float spacing_from_bomb = 0.3f;

        //TEXT above bomb
        Vector3 abovePosition = global.bombLocation;
        abovePosition.y += spacing_from_bomb;
        textObject.transform.position = abovePosition;

        // RoundToInt shows the nearest whole second, so 0.4 seconds left already reads 0.
        textObject.GetComponent<TMPro.TextMeshPro>().text = Mathf.RoundToInt(timeLeft).ToString();

        if (timeLeft <= 0) {
            //Instantiate Explosion
            Instantiate(explosionObject, global.bombLocation, transform.rotation);

            //Find and destroy every bomb dropoff within 1 meter
            global.bombExists = false;
            global.bombHeld = false;
            destroyCloseDropoffs();
            Destroy(gameObject);
        }
    }

    private void makeBeepSound() {
        beepSound.Play();
    }

    private void destroyCloseDropoffs() {
        for (int i = 0; i < dropOffSpots.Length; i++) {
            // The drop-off spots were collected once in Awake. Only those within 1 unit of the
            // bomb's final position are flagged and recoloured.
            if (Vector3.Distance(bombObject.transform.position, dropOffSpots[i].transform.position) <= 1) {
                dropOffSpots[i].GetComponent<script_bombDropoff>().exploded = true;
                dropOffSpots[i].GetComponent<script_bombDropoff>().UpdateMaterial();
            }
        }
    }
}
