// Stand-in for the ironSource ads SDK: no ad is ever available. Nothing is ready or available,
// an interstitial load fails, and every show fails, each at once through IronSourceEvents.
using UnityEngine;

public class IronSource : IronSourceIAgent
{
    /// <summary>
    /// ironSource's error code and text for a request that no ad fills.
    /// </summary>
    private const int NoAdsCode = 509;
    private const string NoAdsText = "No ads to show";

    private static readonly IronSource agent = new IronSource();

    public static IronSourceIAgent Agent
    {
        get { return agent; }
    }

    private string userId = "";

    private IronSource()
    {
    }

    /// <summary>
    /// There is no device advertising id here.
    /// </summary>
    public string getAdvertiserId()
    {
        return "";
    }

    public void setUserId(string userId)
    {
        this.userId = userId;
    }

    /// <summary>
    /// A rewarded video unit reports at once that no video is available.
    /// </summary>
    public void init(string appKey, params string[] adUnits)
    {
        Debug.Log("IronSource: init " + appKey + " for user '" + userId + "', units " + string.Join(", ", adUnits));
        if (System.Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0)
            IronSourceEvents.RewardedVideoAvailabilityChanged(false);
    }

    public void validateIntegration()
    {
        Debug.Log("IronSource: integration has no ad network; no ad will be available");
    }

    public void onApplicationPause(bool pause)
    {
        Debug.Log("IronSource: application " + (pause ? "paused" : "resumed"));
    }

    public bool isInterstitialReady()
    {
        return false;
    }

    public void loadInterstitial()
    {
        IronSourceEvents.InterstitialAdLoadFailed(new IronSourceError(NoAdsCode, NoAdsText));
    }

    public void showInterstitial()
    {
        IronSourceEvents.InterstitialAdShowFailed(new IronSourceError(NoAdsCode, NoAdsText));
    }

    public bool isRewardedVideoAvailable()
    {
        return false;
    }

    public void showRewardedVideo()
    {
        IronSourceEvents.RewardedVideoAdShowFailed(new IronSourceError(NoAdsCode, NoAdsText));
    }
}
