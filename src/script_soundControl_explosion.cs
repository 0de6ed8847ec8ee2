/*
 * Gives two calls, and each plays one of the two assigned explosion sound sources, mid or tiny.
 */
using UnityEngine;

public class script_soundControl_explosion : MonoBehaviour
{
    [SerializeField] private AudioSource explosionMid;
    [SerializeField] private AudioSource explosionTiny;

    public void playExplosionMid()
    {
        explosionMid.Play();
    }

    public void playExplosionTiny()
    {
        explosionTiny.Play();
    }
}
