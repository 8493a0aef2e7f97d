/// <summary>
/// Five tutorial states, from None at 0 to InputDisable at 4.
/// </summary>
public enum TutorialState {
	None,
	TapWarning,
	HoldWarning,
	InputEnable,
	InputDisable
}
