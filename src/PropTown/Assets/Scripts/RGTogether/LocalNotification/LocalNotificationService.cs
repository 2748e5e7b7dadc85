// Local notifications scheduled when the app goes away; with no device notification centre here they are only kept and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationService : IDisposable
{
    private readonly List<string> scheduledNotifications = new List<string>();

    // Schedules the notifications that are sent while the app is closed.
    public void LocalNotification_PushOnDisposeNotifications()
    {
        LocalNotification_CancelAllNotifications();
        scheduledNotifications.Add("lives-full");
        Debug.Log("[LocalNotification] Scheduled: " + string.Join(", ", scheduledNotifications));
    }

    public void LocalNotification_CancelAllNotifications()
    {
        if (scheduledNotifications.Count > 0)
            Debug.Log("[LocalNotification] Cancelled " + scheduledNotifications.Count + " notification(s)");
        scheduledNotifications.Clear();
    }

    public void Dispose()
    {
        LocalNotification_PushOnDisposeNotifications();
    }
}
