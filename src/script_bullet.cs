using UnityEngine;

public class script_bullet : MonoBehaviour
{
    public float damage;
    public float timeAlive;
    public float bulletSpeed;
    public float knockbackAmount;
    public Vector3 knockbackDirection;
    public WeaponType weaponType;
    public BulletType bulletType;
    public Vector3 positionOfPlayerWhoShotMe;
    public int idOfPlayerWhoShotMe;
    public int weaponUpgrades_ricochet;

    void Update()
    {
        // Fly forward until the time alive has run out
        transform.position += transform.forward * bulletSpeed * Time.deltaTime;

        // Set at spawn per bullet to the weapon's time alive times a random 0.7 to 1.4.
        timeAlive -= Time.deltaTime;
        if (timeAlive <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
