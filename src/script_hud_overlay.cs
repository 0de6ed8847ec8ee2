/*
 * Animation-event hooks: turn slow motion on, later turn it off and remove the overlay.
 */
using UnityEngine;

public class script_hud_overlay : MonoBehaviour
{
    public void AnimationStartSlow()
    {
        FindObjectOfType<Globals>().activateSlowMotion();
    }

    public void AnimationEnd()
    {
        FindObjectOfType<Globals>().deactivateSlowMotion();
        Destroy(gameObject);
    }
}
