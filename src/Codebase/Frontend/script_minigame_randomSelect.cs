/*
 * Picks one minigame at random from gameList, shows its picture and loads that minigame's scene
 * three seconds later. Meanwhile it reads the persistent "Score Manager" object to fill four
 * headshot slots and four score slots.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class script_minigame_randomSelect : MonoBehaviour
{
    [SerializeField] MinigameType[] gameList;
    public Image gameImage;
    private MinigameType gameSelected;

    [SerializeField] private Image[] headshot = new Image[4];
    [SerializeField] private TextMeshProUGUI[] score = new TextMeshProUGUI[4];

    [Header("Scoring")]
    script_minigame_score_manager currentScoreInfo;

    void Start()
    {
        // Random.Range with int arguments excludes the upper bound, so any index from 0 to
        // Length-1 can be chosen; gameList must not be empty.
        gameSelected = gameList[Random.Range(0, gameList.Length)];
        gameImage.sprite = gameSelected.picture;

        Invoke("goToMap", 3);

        currentScoreInfo = GameObject.Find("Score Manager").GetComponent<script_minigame_score_manager>();
        SetHeadshots();
        SetScores();
    }

    void goToMap()
    {
        SceneManager.LoadScene(gameSelected.sceneName);
    }
    
    void SetHeadshots()
    {
        // playerHeroes is read at indexes 1 to 4, while the UI arrays and points use 0 to 3, hence
        // i-1. A null hero leaves that slot's existing sprite in place.
        for (int i = 1; i < 5; i++)
        {
            if (currentScoreInfo.playerHeroes[i] != null)
            {
                headshot[i-1].sprite = currentScoreInfo.playerHeroes[i].headshot;
            }
        }
    }

    void SetScores()
    {
        for (int i = 1; i < 5; i++)
        {
            if (currentScoreInfo.playerHeroes[i] != null)
            {
                score[i-1].text = "Score: " + currentScoreInfo.points[i-1].ToString();
            }
            else
            {
                score[i-1].text = "";
            }
        }
    }
}
