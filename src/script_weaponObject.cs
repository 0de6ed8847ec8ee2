/*
 * Attaches a WeaponType value to a GameObject through one public field.
 */
using UnityEngine;

public class script_weaponObject : MonoBehaviour
{
    public WeaponType weapon;
}
