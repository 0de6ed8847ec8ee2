using UnityEngine;

public class script_explosionDamageEnemy : MonoBehaviour
{
    float frameCount = 0.2f;
    public float damage;
    public int idOfPlayerWhoShotMe;
    void Start()
    {
    }
    void Update()
    {
        if (frameCount > 0f)
        {
            frameCount -= Time.deltaTime;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
