// Stand-in for the ironSource ads SDK: the events through which the SDK reports ads. The agent
// raises the failures through the internal methods below; since no ad is ever available, the
// ready, open, show, reward and close events are never raised here.
using System;

// The events this stand-in never raises are still there for the game to subscribe to.
#pragma warning disable CS0067
public static class IronSourceEvents
{
    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;

    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
#pragma warning restore CS0067

    internal static void InterstitialAdLoadFailed(IronSourceError error)
    {
        if (onInterstitialAdLoadFailedEvent != null)
            onInterstitialAdLoadFailedEvent(error);
    }

    internal static void InterstitialAdShowFailed(IronSourceError error)
    {
        if (onInterstitialAdShowFailedEvent != null)
            onInterstitialAdShowFailedEvent(error);
    }

    internal static void RewardedVideoAdShowFailed(IronSourceError error)
    {
        if (onRewardedVideoAdShowFailedEvent != null)
            onRewardedVideoAdShowFailedEvent(error);
    }

    internal static void RewardedVideoAvailabilityChanged(bool available)
    {
        if (onRewardedVideoAvailabilityChangedEvent != null)
            onRewardedVideoAvailabilityChangedEvent(available);
    }
}
