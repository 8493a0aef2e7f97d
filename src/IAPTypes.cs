/// <summary>
/// Shop page the profile asks for under the "type" key of the "Shop Popup" message. Each value is
/// the number of the matching ShopPopupType page, because the other openers pass that number
/// directly (for example 9 for the gate page): coinShop is the coin page and liquidShop the single
/// vial page, whose vial comes with the "info" key.
/// </summary>
public enum IAPTypes
{
    coinShop = (int)ShopPopupType.coin,
    liquidShop = (int)ShopPopupType.vialPopup
}
