/// <summary>
/// Five character moods numbered 0 to 4, with none set apart at 30.
/// </summary>
public enum UICharacterStates {
	Idle,
	Happy,
	Sad,
	Sleeping,
	Hungry,
	none = 30
}
