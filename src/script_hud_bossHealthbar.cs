/*
 * Boss health bar with a trailing white bar. Callers set the name, background colour and health
 * value. Each frame the white slider eases toward the main slider's value, so recent damage stays
 * visible for a moment.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class script_hud_bossHealthbar : MonoBehaviour
{

    [SerializeField] private Slider healthBar;
    [SerializeField] private Image healthBarBackground;
    [SerializeField] private Slider healthBarWhite;
    [SerializeField] private TextMeshProUGUI bossNameField;

    private float whiteTextBarValue;
    [SerializeField] private float whiteTextBarValueSpeed = 0.3f;
    private float yVelocity;

    public void SetBossName(string bossName)
    {
        bossNameField.text = bossName;
    }
    public void SetColor(Color color)
    {
        healthBarBackground.color = color;
    }
    public void UpdateBossHealth(float health)
    {
        healthBar.value = health;
    }

    private void Update()
    {
        // SmoothDamp carries its velocity in yVelocity between frames, and whiteTextBarValueSpeed
        // is the rough smoothing time in seconds.
        healthBarWhite.value = Mathf.SmoothDamp(healthBarWhite.value, healthBar.value, ref yVelocity, whiteTextBarValueSpeed);
    }
    
}
