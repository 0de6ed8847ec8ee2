/*
 * Shows queued notices one after another, each with a sound and a fade in. Each notice fades out
 * from three seconds, and at four seconds either the next notice is shown or the panel is hidden.
 * Both fades share fadeAlpha and re-invoke themselves roughly once per frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class script_notice : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI titleText;
    [SerializeField] TextMeshProUGUI descriptionText;
    [SerializeField] Image backgroundImage;
    AudioSource noticeSound;

    Color fadeColor = new Color(1, 1, 1, 0);
    float fadeAlpha;

    private void Awake()
    {
        HideNotice();
        noticeSound = gameObject.GetComponent<AudioSource>();
    }

    void Start()
    {
        if (NotificationController.noticeQueue.Count > 0)
        {
            DisplayNotice(NotificationController.GetLastNotice());
        }
    }

    void DisplayNotice(Notice notice)
    {
        Debug.Log("Displaying Notice " + notice.title);
        titleText.text = notice.title;
        descriptionText.text = notice.description;

        titleText.enabled = true;
        descriptionText.enabled = true;
        backgroundImage.enabled = true;

        noticeSound.Play();

        FadeIn();

        fadeAlpha = 0;
        // The one-second gap between the start of the fade out and CheckNext matches FadeOut's
        // rate of one alpha unit per second. A fully faded-in notice therefore reaches zero just
        // as the next one is checked.
        Invoke("CheckNext", 4);
        Invoke("FadeOut", 3);
    }

    void CheckNext()
    {
        if (NotificationController.noticeQueue.Count > 0)
        {
            DisplayNotice(NotificationController.GetLastNotice());
        }
        else
        {
            HideNotice();
        }
    }

    void FadeIn()
    {
        // Alpha rises four units per second, so a full fade in takes about a quarter second; at 60
        // fps each step adds about 0.067.
        fadeAlpha = fadeAlpha + (Time.deltaTime * 4);
        if (fadeAlpha < 1)
        {
            Invoke("FadeIn", Time.deltaTime);
        }
        else
        {
            fadeAlpha = 1;
        }
        fadeColor.a = fadeAlpha;
        titleText.color = fadeColor;
        descriptionText.color = fadeColor;
        backgroundImage.color = fadeColor;
    }

    void FadeOut()
    {
        fadeAlpha = fadeAlpha - (Time.deltaTime);
        if (fadeAlpha > 0)
        {
            Invoke("FadeOut", Time.deltaTime);
        }
        else
        {
            fadeAlpha = 0;
        }
        fadeColor.a = fadeAlpha;
        titleText.color = fadeColor;
        descriptionText.color = fadeColor;
        backgroundImage.color = fadeColor;
    }

    void HideNotice()
    {
        titleText.enabled = false;
        descriptionText.enabled = false;
        backgroundImage.enabled = false;
    }
}
