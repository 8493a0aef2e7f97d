/// <summary>
/// Liquid indices for Profile.AddLiquid and UseLiquid (1 green, 2 blue, 3 black, 4 red, 5 white),
/// under the names the online reward items use. Each reward colour maps to its liquid: green fluid
/// is green, red fluid is red, blue fluid is blue, and purple fluid is liquid 5, the one drawn pink
/// (fColors.pink); like the level vials, the rewards leave black out.
/// </summary>
public static class LiquidType
{
    public const int MERGE = 1;
    public const int COIN = 2;
    public const int POWER = 4;
    public const int SPEED = 5;
}
