using UnityEngine;

public class HeroType : ScriptableObject
{
    public int heroID;
    // The costumes unlocked at ranks II to V
    public CostumeType[] costumes = new CostumeType[4];
    public Sprite headshot;
    public Sprite heroSprite;
    public Color color;
    public Material hit;
    public Material facingFront;
    public Material facingBack;
    /// <summary>
    /// Played in order, one material every 0.1 s, while this hero dances; must not be empty.
    /// </summary>
    public Material[] danceFrames;
}
