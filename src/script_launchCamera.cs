/*
 * Each frame, moves this object to the target's position plus a random offset of up to cameraShake
 * on each axis.
 */
using UnityEngine;

public class script_launchCamera : MonoBehaviour
{
    //ShakeSettings
    [SerializeField] private float cameraShake;

    //Targets
    [SerializeField] private Transform parentPosition;



    private void Start()
    {

    }
    private void Update()
    {
        Vector3 ssOut = new Vector3(0f, 0f, 0f);
        // With cameraShake at zero the offset is zero, and the object simply follows the target.
        ssOut.x = Random.Range(-cameraShake, cameraShake);
        ssOut.y = Random.Range(-cameraShake, cameraShake);
        ssOut.z = Random.Range(-cameraShake, cameraShake);

        gameObject.transform.position = parentPosition.position + ssOut;
    }
}
