/*
 * Moves a boss-thrown grenade along a random arc and keeps a ground marker under it. It explodes
 * when it reaches the ground or touches a Wall trigger. The explosion spawns an effect that
 * carries the damage value and damages every living player within hitRange of the blast point.
 */
using UnityEngine;

public class script_bossItem_grenade : MonoBehaviour {

    [SerializeField]
    private float damage = 1;

    [SerializeField]
    private GameObject explosionObject;

    [SerializeField]
    private GameObject groundIndicatorReference;
    private GameObject groundIndicator;

    private float ySpeed;
    private float forwardSpeed;

    private float yDecay = 3;
    private float forwardDecay = .3f;

    private float hitRange = 1.5f;

    private Vector3 direction;
    private Globals global;

    private void Awake() {
        ySpeed = Random.Range(1.0f , 2.0f);
        forwardSpeed = Random.Range(1.0f , 1.5f);

        // x and z are each drawn from plus or minus forwardSpeed, and Update multiplies them by
        // forwardSpeed again, so horizontal speed shrinks faster than the decay alone would make
        // it.
        direction = new Vector3(Random.Range(-forwardSpeed , forwardSpeed) , 0 , Random.Range(-forwardSpeed , forwardSpeed));

        global = FindObjectOfType<Globals>();

        groundIndicator = Instantiate(groundIndicatorReference);
    }


    private void Update() {
        var speedAdjust = 2.0f;
        var forward = direction * forwardSpeed; forward.y = ySpeed;
        // speedAdjust is applied twice, here and in the next step, so movement is scaled by 4.
        // With ySpeed at 2, the grenade first rises 8 units per second.
        forward *= speedAdjust;
        transform.position += forward * Time.deltaTime * speedAdjust;

        forwardSpeed -= forwardDecay * Time.deltaTime;
        // ySpeed is not clamped at zero, so it turns the climb into a fall until the y position
        // reaches 0 and Explode runs.
        ySpeed -= yDecay * Time.deltaTime;

        if(forwardSpeed < 0) {
            forwardSpeed = 0;
        }

        groundIndicator.transform.position = new Vector3(transform.position.x , 0.01f , transform.position.z);

        if(transform.position.y <= 0) {
            Explode();
        }
    }

    private void OnTriggerEnter(Collider other) {
        if(other.tag == "Wall") {
            Explode();
        }
    }

    void Explode() {
        GameObject explosion = Instantiate(explosionObject , gameObject.transform.position , gameObject.transform.rotation);
        explosion.GetComponent<script_explosion>().damage = damage;

        for(int i = 0; i < global.playerCount; i++) {
            if(global.playerAlive[i] && Vector3.Distance(transform.position, global.player[i].transform.position) <= hitRange) {
                hitPlayerID(i);
            }
        }

        Destroy(groundIndicator);
        Destroy(gameObject);
    }

    private void hitPlayerID(int playerID) {
        global.GetComponent<AudioSource>().clip = global.lib_sound_playerHit[0];
        global.GetComponent<AudioSource>().Play();
        global.addCameraShake(1.0f);
        global.player[playerID].GetComponent<script_playerController>().hitTime = global.player_hitTimeMax;
        global.player_health[playerID] -= damage;
        global.flawlessRound = false;
    }
}
