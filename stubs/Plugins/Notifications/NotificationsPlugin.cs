// Stands in for the local notifications plug-in (NotificationsPlugin, Notification): schedules are kept in a list and printed; nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Notification
{
    public int type;
    public int SecondsFromNow;
    public DateTime DateTimeWhen;
    public string Title;
    public string Message;
}

public class NotificationsPlugin : MonoBehaviour
{
    static readonly List<Notification> _Scheduled = new List<Notification>();

    /// The notifications now scheduled.
    public static IList<Notification> Scheduled { get { return _Scheduled.AsReadOnly(); } }

    /// Cancels what was scheduled before, then schedules the given ones (null entries are skipped).
    public static void ScheduleNotifications(List<Notification> notifications)
    {
        _Scheduled.Clear();
        foreach (Notification n in notifications)
        {
            if (n == null) continue;
            _Scheduled.Add(n);
            Debug.Log("NotificationsPlugin: scheduled #" + n.type + " in " + n.SecondsFromNow + " s (" + n.DateTimeWhen + "): " + n.Title + " - " + n.Message);
        }
    }
}
