using UnityEngine;

/// <summary>
/// Plain data asset; nothing in this type acts on its values.
/// </summary>
public class MapType : ScriptableObject
{
    // -1: never listed
    public int mapID;
    public string mapName;
    public string mapDescription;
    public string mapSceneName;
    public Sprite thumbnail;
    public int planetID;
    public Quaternion planetRotation;
    public Vector3 cursorRotation;
}
