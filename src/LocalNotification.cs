using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Local notifications. The requesters (daily reward, reminders, online competition) add
/// themselves to notificationRequesters; when the app goes to the background or quits, each one
/// is asked for its notifications and those with a time still ahead are scheduled. There is no
/// device notification here: scheduling logs the notification and keeps it in Scheduled. Every
/// pause replaces the previous schedule, and coming back to the app cancels it.
/// </summary>
public class LocalNotification : MonoBehaviour
{
    private static LocalNotification instance;

    /// <summary>
    /// Created on first use, on its own object that survives scene loads (Profile.Start builds
    /// the requesters, which register through this).
    /// </summary>
    public static LocalNotification Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject holder = new GameObject("LocalNotification");
                DontDestroyOnLoad(holder);
                instance = holder.AddComponent<LocalNotification>();
            }

            return instance;
        }
    }

    public List<NotificationRequester> notificationRequesters = new List<NotificationRequester>();

    private List<NotificationRequestData> scheduled = new List<NotificationRequestData>();

    /// <summary>
    /// The notifications scheduled at the last pause or quit, in the order they were asked for.
    /// </summary>
    public IList<NotificationRequestData> Scheduled
    {
        get { return scheduled.AsReadOnly(); }
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            ScheduleRequested();
        }
        else
        {
            CancelAll();
        }
    }

    private void OnApplicationQuit()
    {
        ScheduleRequested();
    }

    private void ScheduleRequested()
    {
        CancelAll();
        // Nothing is scheduled while the player has turned notifications off in the options.
        if (!Profile.Instance.GetPlayerData().wantNotification)
        {
            return;
        }
        foreach (NotificationRequester requester in notificationRequesters)
        {
            NotificationRequestData[] requests;
            if (!requester.OnNotificationRequest(out requests))
            {
                continue;
            }

            // Activation times are local DateTime.Now ticks; "now" is taken after the request so a
            // time the requester set just before now counts as past.
            long now = DateTime.Now.Ticks;
            foreach (NotificationRequestData request in requests)
            {
                if (request.activationTime > now)
                {
                    Schedule(request);
                }
            }
        }
    }

    private void Schedule(NotificationRequestData request)
    {
        scheduled.Add(request);
        Logger.Log("LocalNotification: scheduled \"" + request.title + "\" \"" + request.subtitle + "\" at " +
                   new DateTime(request.activationTime).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
    }

    private void CancelAll()
    {
        if (scheduled.Count > 0)
        {
            Logger.Log("LocalNotification: cancelled " + scheduled.Count + " scheduled notification(s)");
            scheduled.Clear();
        }
    }
}
