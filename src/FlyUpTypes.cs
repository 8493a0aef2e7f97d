/// <summary>
/// Kind of a pickup's fly-up icon; FlyUp sends the icon to the FlyUpTargets of the same kind.
/// Vial1 to Vial4 are the level's vial counters vial1 to vial4 (green, blue, red, white).
/// </summary>
public enum FlyUpTypes
{
    Coin,
    DNA,
    Vial1,
    Vial2,
    Vial3,
    Vial4
}
