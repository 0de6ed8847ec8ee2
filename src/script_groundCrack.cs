/*
 * Lays a crack flat on the ground with a random spin and size, and can remove it after a delay.
 */
using UnityEngine;

public class script_groundCrack : MonoBehaviour
{

    public float minScale;
    public float maxScale;

    public bool selfDestruct;
    public float timeBeforeDestroy;
    // Start is called before the first frame update
    void Start()
    {
        //POSITION:
        Vector3 pos = transform.position;
        // Lifted just above y=0 so the crack sits over the ground plane.
        pos.y = 0.001f;
        transform.position = pos;

        //ROTATION:
        Quaternion rotation = Quaternion.Euler(90f, Random.Range(0f, 360), 0f);
        transform.rotation = rotation;

        //SCALE:
        float randScale = Random.Range(minScale, maxScale);
        // Only x and y get the random size; after the 90 degree x rotation, these span the ground.
        Vector3 scale = new Vector3(randScale, randScale, 1f);
        transform.localScale = scale;

        if (selfDestruct) Invoke("destroySelf", timeBeforeDestroy);
    }

    void destroySelf()
    {
        Destroy(gameObject);
    }
}
