/*
 * Keeps a global list of title and description notices: AddNotice logs each one and appends it,
 * and GetLastNotice removes and returns the newest, so notices come back last in, first out.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public static class NotificationController {
    public static List<Notice> noticeQueue = new List<Notice>();

    public static void AddNotice(string title, string description) {
        Notice notice = new Notice();
        notice.title = title;
        notice.description = description;
        Debug.Log("------ADDING NOTICE TO QUEUE------");
        Debug.Log(title + " : " + description);
        noticeQueue.Add(notice);
    }

    public static Notice GetLastNotice() {
        // This throws on an empty list, so callers must check noticeQueue.Count first.
        Notice notice = noticeQueue[noticeQueue.Count - 1];
        noticeQueue.RemoveAt(noticeQueue.Count - 1);
        return notice;
    }
}

public class Notice {
    public string title;
    public string description;
}
