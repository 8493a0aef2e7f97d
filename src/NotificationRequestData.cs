/// <summary>
/// Plain data holder for a notification's activation time, title and subtitle.
/// </summary>
public class NotificationRequestData 
{
	public long activationTime;
	public string title;
	public string subtitle;
}
