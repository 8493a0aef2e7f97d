/*
 * Asks for one local notification about online levels, set for the player's stored competition
 * time.
 */
using System;
using ALLETOR.GUI;

public class OnlineNotification : NotificationRequester {
    public bool OnNotificationRequest(out NotificationRequestData[] requestData) {

        requestData = new NotificationRequestData[1];
        // It is only scheduled while the competition time is still ahead of now.
        if ((Profile.Instance.GetPlayerData().competitionTime - DateTime.Now.Ticks) > 0) {
            requestData[0] = new NotificationRequestData() {
                activationTime = Profile.Instance.GetPlayerData().competitionTime,
                title = "Give IT Up! Dash",
                subtitle = LocalizationManager.Instance.GetString("ID_NOTIFICATIONS_ONLINE_LEVELS")
            };
            return true;
        }
        // On false the caller gets null rather than an empty slot.
        requestData = null;
        return false;
    }

    /// <summary>
    /// Registers itself with LocalNotification on construction.
    /// </summary>
    public OnlineNotification() : base() {
        LocalNotification.Instance.notificationRequesters.Add(this);
    }
}
