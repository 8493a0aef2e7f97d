/// <summary>
/// Implementers return a bool and hand back request data through an out array.
/// </summary>
public interface NotificationRequester{
	bool OnNotificationRequest(out NotificationRequestData[] requestData);
} 
