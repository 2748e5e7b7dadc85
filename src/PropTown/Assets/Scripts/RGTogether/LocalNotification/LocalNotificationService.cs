// Device local notifications ("lives are full" and the like), scheduled when the app goes away. There is no
// device notification centre here: the scheduled notifications are only kept in this list and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationService : IDisposable
{
    private readonly List<string> scheduledNotifications = new List<string>();

    public IList<string> ScheduledNotifications
    {
        get { return scheduledNotifications.AsReadOnly(); }
    }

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
