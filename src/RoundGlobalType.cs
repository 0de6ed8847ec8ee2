using UnityEngine;

// The round's players, kept across scenes
public class RoundGlobalType : ScriptableObject
{
    public int playerCount;
    /// <summary>
    /// All four arrays are sized for four players and indexed by player slot.
    /// </summary>
    public int[] playerControllerID = new int[4];
    public bool[] playerUsingController = new bool[4];
    public HeroType[] playerHero = new HeroType[4];
    public CostumeType[] playerCostume = new CostumeType[4];
    // Resume the game that "exit and save" wrote
    public bool gameLoaded;
}
