/*
 * Counts down 0.2 seconds of frame time, then destroys its own game object; the damage and shooter
 * ID are only stored here.
 */
using UnityEngine;

public class script_explosionDamageEnemy : MonoBehaviour
{
    float timeLeft = 0.2f;
    public float damage;
    public int idOfPlayerWhoShotMe;
    void Start()
    {
    }
    void Update()
    {
        if (timeLeft > 0f)
        {
            timeLeft -= Time.deltaTime;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
