/*
 * Seven named icon choices, from Bell to Dash, numbered implicitly from 0 to 6.
 */
namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell,
        Clock,
        Event,
        Heart,
        Message,
        Star,
        Dash
    }
}
