using UnityEngine;
using UnityEngine.SceneManagement;

public class script_minigame_score_manager : MonoBehaviour
{
    public int[] points = new int[4];
    [Header("Scoring")]
    public int scoreLimit;
    
    public bool[] playerActive = new bool[5];
    public HeroType[] playerHeroes = new HeroType[5];
    public HeroType winningHero;
    public int winningID;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void SetPlayersActive(bool[] playersCurrentlyActive)
    {
        playerActive = playersCurrentlyActive;
    }
    
    public void SetPlayersHeroes(HeroType[] playerCurrentHeroes)
    {
        playerHeroes = playerCurrentHeroes;
    }

    /// <summary>
    /// Awards a point to a player with a given player ID
    /// </summary>
    /// <param name="playerID">Awarding point to this player</param>
    public void GivePlayerPoint(int playerID)
    {
        points[playerID]++;
    }

    /// <summary>
    /// Method to retrieve player points outside this object
    /// </summary>
    public int[] GetPlayerPoints()
    {
        return points;
    }
    
    /// <summary>
    /// Throws self to the sun.
    /// </summary>
    public void SelfDestruct()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// We check if someone has a high enough score
    /// </summary>
    /// <returns>boolean stating if a player won the game or not</returns>
    public bool CheckIfSomeoneHasWon()
    {
        for (int i = 0; i < 4; i++)
        {
            if (points[i] >= scoreLimit)
            {
                //player won
                winningHero = playerHeroes[i+1];
                winningID = i + 1;
                return true;
            }
        }

        return false;
    }
}
