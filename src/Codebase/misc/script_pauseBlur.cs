/*
 * Blurs the scene through the depth of field override in a URP volume profile while the game is
 * paused and briefly after.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class script_pauseBlur : MonoBehaviour
{
    Globals global;
    [SerializeField] VolumeProfile volumeProfile;
    DepthOfField depthOfFieldValue;
    float focalLengthNormal = 5;
    float unpauseBlurDelayMax = 5;
    float unpauseBlurDelay = 5;
    
    private void Awake()
    {
        global = GameObject.Find("Globals").GetComponent<Globals>();
    }

    void Start()
    {
        //Determine what our depth of field blur will do
        if (volumeProfile.TryGet(out DepthOfField depthOfField))
        {
            depthOfFieldValue = depthOfField;
        }
        depthOfFieldValue.active = true;
        depthOfFieldValue.mode.overrideState = true;
        depthOfFieldValue.focalLength.overrideState = true;
    }

    private void Update()
    {
        if(global.world_gamePaused == true)
        {
            // Focal length follows the time scale: timeScale 0 gives 300, 0.5 gives 150 and 1
            // gives 0.
            depthOfFieldValue.focalLength.value = (1 - Time.timeScale) * 300;
            unpauseBlurDelay = unpauseBlurDelayMax;
            return;
        }

        // After unpausing, the time-scale formula keeps applying for five seconds of scaled time
        // before focal length settles at 1.
        if(unpauseBlurDelay > 0)
        {
            unpauseBlurDelay -= Time.deltaTime;
            depthOfFieldValue.focalLength.value = (1 - Time.timeScale) * 300;
            return;
        }

        depthOfFieldValue.focalLength.value = 1;
    }
}
