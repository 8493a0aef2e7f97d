/// <summary>
/// Two pack states in declaration order: Locked is 0 and Unlocked is 1.
/// </summary>
public enum LevelPackState
{
	Locked,
	Unlocked
}
