/*
 * Builds reminder and welcome local notifications from the player's first-close flag and a stored
 * welcome time. The welcome is offered only until its time passes, after which the flag is cleared
 * and saved.
 */
using Protection;
using System;
using ALLETOR.GUI;

public class ReminderNotification : NotificationRequester {
    bool timeOut = false;
    long reminderTime;
    public bool OnNotificationRequest(out NotificationRequestData[] requestData) {
        // With no stored value, the welcome time defaults to 20 hours from now (720,000,000,000
        // ticks).
        Profile.Instance.GetPlayerData().welcomeNotiTime = ProtectedPlayerPrefs.GetLong("welcomeNotiTime", DateTime.Now.Ticks + 720000000000L);
        // Timed out means this is still the first close but the welcome time has already passed.
        timeOut = Profile.Instance.GetPlayerData().firstClose && ((Profile.Instance.GetPlayerData().welcomeNotiTime - DateTime.Now.Ticks) <= 0);
        
        // Clearing firstClose stops any later request from scheduling the welcome again.
        if (timeOut) {
            Profile.Instance.GetPlayerData().firstClose = false;
            Profile.Instance.GetPlayerData().Save();
        }

        // First close gets a reminder at 30 hours plus a welcome at 20 hours; otherwise a single
        // reminder at 40 hours.
        if (Profile.Instance.GetPlayerData().firstClose && !timeOut) {
            requestData = new NotificationRequestData[2];
            reminderTime = DateTime.Now.Ticks + 1080000000000L;
        } else {
            requestData = new NotificationRequestData[1];
            reminderTime = DateTime.Now.Ticks + 1440000000000L;
        }

        requestData[0] = new NotificationRequestData() {
            activationTime = reminderTime,
            title = "Give IT Up! Dash",
            subtitle = LocalizationManager.Instance.GetString("ID_NOTIFICATIONS_REMINDER")
        };

        if (Profile.Instance.GetPlayerData().firstClose && !timeOut) {
            requestData[1] = new NotificationRequestData() {
                activationTime = DateTime.Now.Ticks + 720000000000L,
                title = "Give IT Up! Dash",
                subtitle = LocalizationManager.Instance.GetString("ID_NOTIFICATIONS_WELCOME")
            };

            // The new welcome time is stored on the player data and saved.
            Profile.Instance.GetPlayerData().welcomeNotiTime = DateTime.Now.Ticks + 720000000000L;
            Profile.Instance.GetPlayerData().Save();
        }

        // A reminder is requested on every call.
        return true;
    }

    public ReminderNotification() : base() {
        LocalNotification.Instance.notificationRequesters.Add(this);
    }
}
