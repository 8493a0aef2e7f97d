/// <summary>
/// Twelve popup kinds, from coin to vialPopup, numbered 0 to 11 in declaration order.
/// </summary>
public enum ShopPopupType{
	coin,
	vial1,
	vial2,
	vial3,
	vial4,
	vial5,
	glassEnergy,
	glassLifeTime,
	recipe,
	gate,
	reviveTokken,
	vialPopup
}
