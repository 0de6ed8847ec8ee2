using UnityEngine;

[System.Serializable]
public class BulletType
{
    // The bullet prefab, carrying script_bullet
    public GameObject bulletObject;
}
