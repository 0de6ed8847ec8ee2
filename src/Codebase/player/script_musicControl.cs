/*
 * Starts and stops four serialized audio sources for the round, store, round-end and boss phases.
 * Only store music fades: StopStoreMusic arms a fade, and Update lowers the volume linearly over
 * storeMusic_fadeTimeMax seconds, then stops the source. PlayStoreMusic resets the volume to 1 and
 * clears the fade flags, so store music can restart after a fade.
 */
using UnityEngine;

public class script_musicControl : MonoBehaviour
{
    //We get the music sources
    [SerializeField] AudioSource roundMusic;
    [SerializeField] AudioSource storeMusic;
    [SerializeField] AudioSource roundEndMusic;
    [SerializeField] AudioSource bossMusic;

    //We make store music fade out when it ends
    float storeMusic_volume;
    float storeMusic_fadeTime;
    float storeMusic_fadeTimeMax = 2f;
    bool storeMusic_beginFade;
    [HideInInspector]
    public bool storeMusic_stopTrigger;
    public bool storeMusicPlaying;

    private void Awake()
    {
        storeMusic_fadeTime = storeMusic_fadeTimeMax;
        storeMusic_beginFade = false;
    }

    private void Update()
    {
        //Process for smoothly fading out store music
        if(storeMusicPlaying == true && storeMusic_beginFade == true)
        {
            // With a 2 s maximum, 0.5 s into the fade gives a fadeTime of 1.5 and a volume of
            // 0.75.
            if (storeMusic_fadeTime > 0)
            {
                storeMusic_fadeTime -= Time.deltaTime;
                storeMusic.volume = storeMusic_fadeTime / storeMusic_fadeTimeMax;
            }
            else
            {
                storeMusic_beginFade = false;
                storeMusicPlaying = false;
                storeMusic.Stop();
            }
        }
    }

    //Enable round music and disable store music 
    public void PlayRoundMusic()
    {
        // Store music is cut at once here, with no fade.
        storeMusic.Stop();
        roundMusic.Play();
    }

    //Stop round music, start round end music
    public void PlayRoundEndMusic()
    {
        roundMusic.Stop();
        roundEndMusic.Play();
    }

    //Restart store music at full volume
    public void PlayStoreMusic()
    {
        storeMusic.Stop();

        storeMusicPlaying = true;
        storeMusic_stopTrigger = false;
        storeMusic_beginFade = false;
        storeMusic.volume = 1;
        storeMusic.Play();
    }

    public void StopStoreMusic()
    {
        storeMusic_beginFade = true;
        storeMusic_stopTrigger = true;
        storeMusic_fadeTime = storeMusic_fadeTimeMax;
        storeMusic_volume = 1;
    }

    public void PlayBossMusic()
    {
        storeMusic.Stop();
        bossMusic.Play();
    }

    public void StopBossMusic()
    {
        bossMusic.Stop();
    }

    public void StopAllMusic()
    {
        bossMusic.Stop();
        storeMusic.Stop();
        roundMusic.Stop();
    }
}
