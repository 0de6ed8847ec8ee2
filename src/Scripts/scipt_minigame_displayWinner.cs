/*
 * Shows the winning hero's headshot and player number, taken from the scene's Score Manager, then
 * loads the minigame character select scene after five seconds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class scipt_minigame_displayWinner : MonoBehaviour {
    public Image headshot;
    public TextMeshProUGUI Name;

    private void Start() {
        script_minigame_score_manager score = GameObject.Find("Score Manager").GetComponent<script_minigame_score_manager>();
        headshot.sprite = score.winningHero.headshot;
        Name.text = "Player " + score.winningID + " Wins!";
        Invoke("LoadCharacterSelect", 5);
    }

    private void LoadCharacterSelect() {
        SceneManager.LoadScene("menu_characterSelect_minigame");
    }
}
