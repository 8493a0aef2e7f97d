/// <summary>
/// Six serializable button states, from inactive to star3, numbered 0 to 5 in declaration order.
/// </summary>
[System.Serializable]
public enum LevelButtonState
{
	inactive,
	locked,
	unlocked,
	star1,
	star2,
	star3
}
