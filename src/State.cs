using UnityEngine;

public static class State
{
    public static Globals Global;
    public static GameSave BlankSave;

    // The experience at which ranks I to V start
    public static int[] LevelUpRequirements = new int[] { 0, 1000, 2500, 5000, 10000 };

    /// <summary>
    /// The same five colours as RankColors, index 0 for rank I; keep both lists in step.
    /// </summary>
    public static string[] RankColorsHex = new string[] { "#ffffff", "#4caf50", "#2196f3", "#9c27b0", "#ffc107" };

    public static Color[] RankColors = new Color[] {
        new Color(1f, 1f, 1f),
        new Color(0.298f, 0.686f, 0.314f),
        new Color(0.129f, 0.588f, 0.953f),
        new Color(0.612f, 0.153f, 0.690f),
        new Color(1f, 0.757f, 0.027f)
    };
}
