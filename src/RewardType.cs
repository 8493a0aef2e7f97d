/// <summary>
/// Seven reward kinds with explicit values 0 to 6, from IAPitem to gate.
/// </summary>
public enum RewardType{
	IAPitem = 0,
	coin = 1,
	tokken = 2,
	vial = 3,
	allVial = 4,
	recipe = 5,
	gate = 6
}
