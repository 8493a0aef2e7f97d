/// <summary>
/// Four social adapter choices: Test is 0, followed by three platform services.
/// </summary>
public enum eSocialAdapter {
	Test,
	GameCenter,
	GooglePlayServices,
	Steam
}
