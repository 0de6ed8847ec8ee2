using UnityEngine;

public class CostumeType : ScriptableObject
{
    public int costumeID;
    public string costumeName;
    public Sprite sprite;
    public Material front;
    public Material back;
}
