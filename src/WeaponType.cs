using UnityEngine;

public class WeaponType : ScriptableObject
{
    public float price;
    // 0 pistols, 1 shotguns, 2 machine guns, 3 hi-tech. Category c > 0 uses ammo type c - 1
    public int category;
    public int clipSize;
    public int ammoCostPerShot;
    public bool automatic;
    public float timeBetweenShots;
    public float reloadTime;
    public float damage;
    /// <summary>
    /// If set, damage is per second: each shot deals damage times timeBetweenShots, so 20 at 0.1 s
    /// gives 2.
    /// </summary>
    public bool damageInDPS;
    public int bulletsPerShot;
    public float accuracyOffset;
    public float bulletSpeed;
    /// <summary>
    /// Each bullet's lifetime is this times a random 0.7 to 1.4.
    /// </summary>
    public float bulletTimeAlive;
    public float bulletKnockback;
    public float knockbackAmount;
    public bool animationStopsWhenReleased;
    public BulletType bulletType;
    public Material spriteMat;
    public Material[] matFrames;
    public AudioClip sound_shoot;
}
