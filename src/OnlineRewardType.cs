/// <summary>
/// Eight reward kinds: four fluids, then Coin, DNA and Token, with None last at 7.
/// </summary>
public enum OnlineRewardType {
    GreenFluid,
    RedFluid,
    PurpleFluid,
    BlueFluid,
    Coin,
    DNA,
    Token,
    None
}
