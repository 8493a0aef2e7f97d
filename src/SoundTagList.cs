/// <summary>
/// Tags under which SoundManager keeps looped sounds, so the code that starts a loop and the code
/// that stops it name the same one.
/// </summary>
public static class SoundTagList
{
    /// <summary>The creator machine's laser, looped while a blob is brewed.</summary>
    public const string LaserSound = "LaserSound";
}
