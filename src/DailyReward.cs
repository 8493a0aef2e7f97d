/// <summary>
/// Tracks when the daily crate can next be opened as a DateTime tick count and keeps it in the
/// profile's player data along with numberPerDay. It registers itself with LocalNotification so
/// that a reminder can be scheduled for that time. Opening a crate pushes the time one day ahead.
/// </summary>
public class DailyReward : IProfiledata, NotificationRequester
{
    private long nextOpening = 0L;
    private int numberPerDay;

    public DailyReward()
    {
        LocalNotification.Instance.notificationRequesters.Add(this);
    }

    private void NewContainer()
    {
        if (numberPerDay == 0)
        {
            nextOpening = System.DateTime.Now.Ticks;
            numberPerDay = 1;
        }
        else
        {
            // 864000000000 ticks is 24 hours at 10,000,000 ticks per second, so the next crate
            // opens a day after this one. numberPerDay ends at 1 on both branches.
            nextOpening = System.DateTime.Now.Ticks + 864000000000;
            numberPerDay = 1;
        }
        Save();
    }

    public void OpenCrate()
    {
        NewContainer();
    }

    public long TimeUpdate()
    {
        return nextOpening - System.DateTime.Now.Ticks;
    }

    public void Load()
    {
        numberPerDay = Profile.Instance.GetPlayerData().numberPerDay;
        nextOpening = Profile.Instance.GetPlayerData().nextOpening;
        // A stored 0 means there is no crate state yet. NewContainer then makes the crate openable
        // at once and saves 1.
        if (numberPerDay == 0)
        {
            NewContainer();
        }
    }

    public void Save()
    {
        Profile.Instance.GetPlayerData().numberPerDay = numberPerDay;
        Profile.Instance.GetPlayerData().nextOpening = nextOpening;
    }

    public bool OnNotificationRequest(out NotificationRequestData[] requestData)
    {
        requestData = new NotificationRequestData[1];
        // No request is made once the opening time has passed; requestData is then null and the
        // method returns false.
        if (nextOpening - System.DateTime.Now.Ticks > 0)
        {
            requestData[0] = new NotificationRequestData
            {
                activationTime = nextOpening,
                title = "Give IT Up! Dash",
                subtitle = LocalizationManager.Instance.GetString("ID_NOTIFICATIONS_DAILYREWARD")
            };
            return true;
        }
        requestData = null;
        return false;
    }
}
