/*
 * Queues two notices before the hub loads and follows them frame by frame. The later notice shows
 * first, reaches full alpha, fades, then gives way to the earlier one. Once the queue is empty,
 * the title and the background are disabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class NoticeTests
{
    [Fact]
    public void Notices_ShowOneAfterAnotherFadeAndHide()
    {
        Play.Fresh();
        NotificationController.AddNotice("First", "one");
        NotificationController.AddNotice("Second", "two");
        SceneManager.LoadScene("map_hub");

        TextMeshProUGUI title = Play.Find<TextMeshProUGUI>("Notice Title");
        Play.Frames(1);
        Assert.Equal("Second", title.text);
        Assert.True(title.enabled);
        Play.Frames(30);
        Assert.Equal(1f, title.color.a);

        Play.Frames(3 * 60);
        Assert.True(title.color.a < 1f);
        Play.Frames(60);
        Assert.Equal("First", title.text);
        Assert.Empty(NotificationController.noticeQueue);

        Play.Frames(4 * 60 + 5);
        Assert.False(title.enabled);
        Assert.False(Play.Find<Image>("Notice Background").enabled);
    }
}
