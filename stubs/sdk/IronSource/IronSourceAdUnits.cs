// Stand-in for the ironSource ads SDK: the names of the ad units passed to init.
public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
}
