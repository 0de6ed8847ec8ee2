/*
 * Waits 10 seconds of frame time, then plays the song once, and 5 seconds after that sets the text
 * label to a fixed message.
 */
using UnityEngine;
using UnityEngine.UI;

public class script_gameBreaker : MonoBehaviour
{
    
    public AudioSource song;
    public Text text;

    private float timeBefore = 10f;
    private float timeBeforeText = 5f;
    private bool playing = false;
    private bool beginWaiting = false;
    void Update()
    {
        timeBefore -= Time.deltaTime;
        if (timeBefore <= 0f)
        {
            // The playing flag keeps Play from being called again every frame once the first timer
            // has run out.
            if (playing == false)
            {
                Debug.Log("Playing Song");
                song.Play();
                playing = true;
                beginWaiting = true;
            }
        }

        // The second countdown starts only after the song begins, so the text appears 15 seconds
        // after this component first updates.
        if (beginWaiting)
        {
            timeBeforeText -= Time.deltaTime;
            if (timeBeforeText <= 0f)
            {
                text.text = "GET COPSED";
            }
        }
    }
}
