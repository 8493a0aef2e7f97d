/*
 * Eight ad slot kinds with explicit values 0 to 7, from Banner to DrawFeed, so each number stays
 * fixed.
 */
namespace ByteDance.Union
{
    public enum AdSlotType
    {
        Banner = 0,
        InteractionAd = 1,
        Splash = 2,
        CachedSplash = 3,
        Feed = 4,
        RewardVideo = 5,
        FullScreenVideo = 6,
        DrawFeed = 7,
    }

}
