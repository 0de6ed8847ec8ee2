using UnityEngine;

/// <summary>
/// Plain data asset pairing a menu picture with a scene name.
/// </summary>
public class MinigameType : ScriptableObject
{
    public Sprite picture;
    public string sceneName;
}
