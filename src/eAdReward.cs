/// <summary>
/// Six ad reward kinds, from none at 0 to customizationitem at 5.
/// </summary>
public enum eAdReward {
	none,
	revive,
	money,
	randomgift,
	freecandy,
	customizationitem
}
