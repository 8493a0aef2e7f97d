/// <summary>
/// Two analytics choices: Test is 0 and a second provider is 1.
/// </summary>
public enum eAnalytics {
	Test,
	Facebook
}
