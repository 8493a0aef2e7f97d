/*
 * Connects the IronSource SDK to the IADAdapter interface for interstitial and rewarded video ads.
 * Init must run before anything else: it sets the user ID, initializes both ad units, subscribes
 * handlers to IronSourceEvents and starts an interstitial load. The interstitial handlers request
 * a fresh load after a successful show, a failed show or a close. For a rewarded video,
 * ShowVideoAd stores a callback and opens a blocker popup. The rewarded event then sets
 * rewardGranted, and the closed event passes that flag to the callback, restores audio and closes
 * the popup.
 */
using System;
public class AdAdapterIronSource : IADAdapter
{

    /// <summary>
    /// Key passed to IronSource.Agent.init together with the two ad units.
    /// </summary>
    string appkey = "YOUR_IRONSOURCE_APP_KEY";

    private bool InterstitialInit = false;
    private bool RewardInit = false;
    string uniqueuserid = "";
    private bool rewardGranted = false;
    bool musicEnabled = false, soundEnabled = false;
    /// <summary>
    /// Set by ShowVideoAd and invoked on close with rewardGranted; a null argument leaves the
    /// previous callback in place.
    /// </summary>
    private Action<bool> showRewardVideoResult = null;
    public override void Init()
    {
        // The advertiser ID doubles as the IronSource user ID.
        uniqueuserid = IronSource.Agent.getAdvertiserId();
        IronSource.Agent.setUserId(uniqueuserid);
        IronSource.Agent.init(appkey, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL);
        IronSource.Agent.validateIntegration();

        // Every subscription here has a matching removal in OnDestroy; keep the two lists in step
        // when adding handlers.
        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialShowSuccessEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialShowFailEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoInitSuccessEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoInitFailEvent;
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += VideoStartEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += VideoEndEvent;

        // Tags this adapter in the adNetwork field, which is not declared in this class.
        adNetwork = eAdNetwork.SuperSonic;
        RequestInterstitial();

    }
    private void OnApplicationPause(bool isPaused)
    {
        // Forwards the pause state to the SDK.
        IronSource.Agent.onApplicationPause(isPaused);
    }
    private void OnDestroy()
    {
        IronSourceEvents.onInterstitialAdReadyEvent -= InterstitialReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent -= InterstitialLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent -= InterstitialShowSuccessEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent -= InterstitialShowFailEvent;
        IronSourceEvents.onInterstitialAdClickedEvent -= InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent -= InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialAdClosedEvent;

        // onRewardedVideoAdEndedEvent has two handlers, so both are removed.
        IronSourceEvents.onRewardedVideoAdEndedEvent -= RewardedVideoInitSuccessEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoInitFailEvent;
        IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= VideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent -= VideoStartEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent -= VideoEndEvent;
    }
    private void RequestInterstitial()
    {
        // Skips the load when an interstitial is already waiting, so repeated calls don't start
        // duplicate loads.
        if (!IronSource.Agent.isInterstitialReady())
            IronSource.Agent.loadInterstitial();
    }
    public override bool IsFullscreenAdAvailable()
    {
        return IronSource.Agent.isInterstitialReady();
    }
    /// <summary>
    /// Always returns true because the load is asynchronous; use IsFullscreenAdAvailable to learn
    /// whether it finished.
    /// </summary>
    public override bool CacheFullscreenAd()
    {
        RequestInterstitial();
        return true;
    }
    public override bool CacheFullscreenAd(string param)
    {
        return CacheFullscreenAd();
    }
    public override bool ShowFullscreenAd()
    {
        // When nothing is ready, a load is started but showInterstitial is still called at once
        // and true is returned; a failed show reaches InterstitialShowFailEvent, which requests
        // another load.
        if (!IronSource.Agent.isInterstitialReady())
            RequestInterstitial();
        IronSource.Agent.showInterstitial();
        return true;
    }
    public override bool ShowFullscreenAd(string param)
    {
        return ShowFullscreenAd();
    }
    public override bool IsVideoAdAvailable()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }
    /// <summary>
    /// TurnVolume(false) saves the player's music and sound flags, clears both and drops the
    /// listener volume to 0.01. TurnVolume(true) writes the saved flags back and sets the volume to
    /// 1. A false call must come first: otherwise true restores the fields' initial false values
    /// and mutes both settings.
    /// </summary>
    void TurnVolume(bool off)
    {
        if(!off)
        {
            musicEnabled = Profile.Instance.GetPlayerData().musicEnabled;
            soundEnabled = Profile.Instance.GetPlayerData().soundEnabled;
        }
        Profile.Instance.GetPlayerData().musicEnabled = off ? musicEnabled : false;
        Profile.Instance.GetPlayerData().soundEnabled = off ? soundEnabled : false;

        UnityEngine.AudioListener.volume = (off ? 1f : .01f);
        Profile.Instance.SetSound();

    }
    public bool IsRewardVideoLoaded()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }
    /// <summary>
    /// Does nothing when no video is available, and the callback is not invoked in that case.
    /// </summary>
    public override void ShowVideoAd(Action<bool> result = null)
    {
        if (IsRewardVideoLoaded())
        {
            // Cleared per show so that only this show's rewarded event can grant the reward.
            rewardGranted = false;
            PluginManager.videoShow = true;
            if (result != null)
                showRewardVideoResult = result;
            // Blocks input until the close or show-failure handler closes this popup.
            ALLETOR.GuiManager.GuiPanelManager.Instance.OpenPopup("Blocker Popup");
            IronSource.Agent.showRewardedVideo();
        }
    }
    public override void CacheVideoAd()
    {
        
    }
    
    void InterstitialInitSuccessEvent()
    {
        InterstitialInit = true;
        RequestInterstitial();
    }
    void InterstitialInitFailEvent(IronSourceError error)
    {
        InterstitialInit = false;
    }
    void InterstitialReadyEvent()
    {
    }

    void InterstitialLoadFailedEvent(IronSourceError error)
    {
    }
    void InterstitialShowSuccessEvent()
    {
        RequestInterstitial();
    }

    void InterstitialShowFailEvent(IronSourceError error)
    {
        RequestInterstitial();
    }

    void InterstitialAdClickedEvent()
    {
    }

    void InterstitialAdOpenedEvent()
    {
    }

    void InterstitialAdClosedEvent()
    {
        RequestInterstitial();
    }
    void ISAvailability(bool available)
    {
    }
    
    void RewardedVideoInitSuccessEvent()
    {
        RewardInit = true;


    }
    /// <summary>
    /// A failed show closes the blocker popup but does not invoke the stored callback.
    /// </summary>
    void RewardedVideoInitFailEvent(IronSourceError error)
    {
        RewardInit = false;
        ALLETOR.GuiManager.GuiPanelManager.Instance.ClosePopup("Blocker Popup");

    }
    void RewardedVideoAdOpenedEvent()
    {
        TurnVolume(false);
    }
    void RewardedVideoAdClosedEvent()
    {
        // Order on close: report rewardGranted to the callback, notify OnVideoAdFinished, restore
        // the audio saved on open, then remove the blocker.
        PluginManager.videoShow = false;

        if (showRewardVideoResult != null)
            showRewardVideoResult.Invoke(rewardGranted);
        OnVideoAdFinished();
        TurnVolume(true);

        ALLETOR.GuiManager.GuiPanelManager.Instance.ClosePopup("Blocker Popup");

        
    }
    void VideoAvailabilityChangedEvent(bool available)
    {
    }
    void VideoStartEvent()
    {
        OnVideoAdStart();

    }
    void VideoEndEvent()
    {
    }
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        // Read in RewardedVideoAdClosedEvent, so a close without this event reports false.
        rewardGranted = true;

        PluginManager.videoShow = false;
    }



}
