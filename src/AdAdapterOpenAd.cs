/*
 * Adapts the ByteDance Union SDK to the IADAdapter interface. It loads one rewarded video and one
 * native interaction ad through an AdNative that is created lazily. Loads are asynchronous: nested
 * listener classes receive the SDK callbacks and either write the loaded ad into the adapter's
 * fields or forward to its event methods. A rewarded video goes through load, ShowVideoAd, show
 * and complete, where the stored result callback is invoked, then close, which drops the ad and
 * loads the next one. Availability is read only from whether rewardAd or mIntersititialAd is
 * non-null. Init must run first, because it builds the slots and listeners that every load passes.
 */
using UnityEngine;
using ByteDance.Union;
using System;

public class AdAdapterOpenAd:IADAdapter
{
    private string appkey = "YOUR_APP_KEY";
    private AdNative adNative;
    private RewardVideoAd rewardAd;
    private NativeAd intersititialAd;
    /// <summary>
    /// Java-side object of the loaded interstitial. Whether it is non-null is the only interstitial
    /// availability signal, and only NativeAdListener.OnNativeAdLoad sets it.
    /// </summary>
    private AndroidJavaObject mIntersititialAd = null;
    /// <summary>
    /// activity and mNativeAdManager are cached by GetNativeAdManager after their first lookup.
    /// </summary>
    private AndroidJavaObject activity = null;
    private AndroidJavaObject mNativeAdManager = null;
    /// <summary>
    /// Created on first access, so no SDK object exists until a load is requested; every load in
    /// this class goes through this property.
    /// </summary>
    private AdNative AdNative
    {
        get
        {
            if (adNative == null)
            {
                adNative = SDK.CreateAdNative();
            }
            return adNative;
        }
    }
    private AdSlot videoAdSlot;//激励视频
    private RewardVideoAdListener rewardVideoAdListener;
    private AdSlot InterstitialAdSlot;//插屏
    private NativeAdListener nativeAdListener;
    /// <summary>
    /// Written only by InterstitialInitSuccessEvent and InterstitialInitFailEvent.
    /// </summary>
    private bool InterstitialInit;
    /// <summary>
    /// Set to true by AppDownloadListener.OnDownloadFinished and to false by OnDownloadFailed,
    /// through the rewarded init events.
    /// </summary>
    private bool RewardInit;
    /// <summary>
    /// Result callback for the rewarded video; ShowVideoAd sets it and RewardedVideoAdRewardedEvent
    /// calls it with true.
    /// </summary>
    Action<bool> showRewardVideoResult;
    public override void Init()
    {
        adNetwork = eAdNetwork.SuperSonic;
        Logger.Log("====>>OpenAd init");

        // The slots and listeners are built before the loads at the end of Init because each load
        // call hands them to the SDK. Calling CacheVideoAd or RequestInterstitial before Init
        // would pass null fields.
        videoAdSlot = new AdSlot.Builder()
            .SetCodeId("YOUR_REWARD_VIDEO_CODE_ID")
            .SetSupportDeepLink(true)
            .SetImageAcceptedSize(1080, 1920)
            .SetRewardName("金币") // 奖励的名称
            .SetRewardAmount(3)  // 奖励的数量
            .SetUserID("user123")// 用户id,必传参数
            .SetMediaExtra("media_extra") //附加参数，可选
            .SetOrientation(AdOrientation.Horizontal) //必填参数，期望视频的播放方向：AdOrientation.Horizontal 或者AdOrientation.Vertical
            .Build();
        rewardVideoAdListener =  new RewardVideoAdListener(this);

        InterstitialAdSlot = new AdSlot.Builder()
            .SetCodeId("YOUR_INTERSTITIAL_CODE_ID")
            .SetSupportDeepLink(true)
            .SetImageAcceptedSize(600, 257)
            .SetNativeAdType(AdSlotType.InteractionAd) //原生模板广告样式
            .SetAdCount(1)
            .Build();
        nativeAdListener = new NativeAdListener(this);

        // Both results come back through nativeAdListener and rewardVideoAdListener, not as return
        // values.
        RequestInterstitial();
        CacheVideoAd();
    }

    private void OnApplicationPause(bool isPaused)
    {
    }

    private void OnApplicationFocus(bool focusStatus)
    {
    }

    private void OnDestroy()
    {
        DisposeAds();
    }

    /// <summary>
    /// Drops the held ad references, so both availability checks report false until new loads
    /// answer. IsVideoAdAvailable then starts a reload by itself.
    /// </summary>
    public void DisposeAds()
    {
        if (rewardAd != null)
        {
            rewardAd = null;
        }
        if (mIntersititialAd != null)
        {
            mIntersititialAd = null;
        }
    }

    #region 插屏
    /// <summary>
    /// Skips the request while an interstitial is held. Only DisposeAds clears mIntersititialAd, so
    /// once one has loaded, calls here send nothing. The show-success and show-fail events call
    /// LoadNativeAd directly and bypass this guard.
    /// </summary>
    void RequestInterstitial()
    {
        if (mIntersititialAd != null)
        {
            Debug.Log("====>>广告已经加载");
            return;
        }
        Debug.Log("====>>正在加载插屏广告");
        AdNative.LoadNativeAd(InterstitialAdSlot, nativeAdListener);
    }

    /// <summary>
    /// Resolves the Unity current activity once, then fetches the static NativeAdManager instance
    /// from the Java class. Both are cached, so later calls return the first manager without
    /// another JNI lookup.
    /// </summary>
    public AndroidJavaObject GetNativeAdManager()
    {
        if (mNativeAdManager != null)
        {
            return mNativeAdManager;
        }
        if (activity == null)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
        AndroidJavaClass nativeAdManagerClass = new AndroidJavaClass("com.bytedance.android.NativeAdManager");
        mNativeAdManager = nativeAdManagerClass.CallStatic<AndroidJavaObject>("getNativeAdManager");
        return mNativeAdManager;
    }
    public override bool IsFullscreenAdAvailable()
    {
        return mIntersititialAd != null;
    }

    /// <summary>
    /// Returns true whether a request was sent or skipped because an interstitial is already held.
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

    /// <summary>
    /// Returns false and displays nothing; the string overload forwards here.
    /// </summary>
    public override bool ShowFullscreenAd()
    {
        return false;
    }

    public override bool ShowFullscreenAd(string param)
    {
        return ShowFullscreenAd();
    }
    #endregion

    #region 激励
    /// <summary>
    /// Has a side effect: when no ad is held it starts a load, then returns whether rewardAd is set
    /// after that request. Only OnRewardVideoAdLoad sets rewardAd.
    /// </summary>
    public override bool IsVideoAdAvailable()
    {
        if (rewardAd == null)
        {
            CacheVideoAd();
        }
        return rewardAd != null;
    }

    void TurnVolume(bool off = false)
    {
    }

    /// <summary>
    /// Requires rewardAd to have been set by OnRewardVideoAdLoad.
    /// </summary>
    public override void ShowVideoAd(Action<bool> result=null)
    {
        Debug.Log("====>>OpenAd showVideo");
        TurnVolume(false);
        PluginManager.videoShow = true;
        // A null result leaves the earlier callback in place, because nothing clears
        // showRewardVideoResult.
        if (result!=null)
        {
            showRewardVideoResult = result;
        }
        rewardAd.ShowRewardVideoAd();
    }

    /// <summary>
    /// Only one rewarded ad is held at a time, and the request event is logged only when a load is
    /// actually sent.
    /// </summary>
    public override void CacheVideoAd()
    {
        Debug.Log("====>>CacheVideoAd");
        if (rewardAd != null)
        {
            Debug.Log("====>>激励视频广告已经加载");
            return;
        }
        Debug.Log("====>>开始加载激励视频广告");
        AdNative.LoadRewardVideoAd(videoAdSlot, rewardVideoAdListener);
        RenvevoUtil.GetInstance().TEAAdAction("gt_ad_request", "", "");
    }
    #endregion

    #region 插屏回调
    /// <summary>
    /// Marks the interstitial side as initialized and requests an ad, which RequestInterstitial
    /// skips if one is already held.
    /// </summary>
    private void InterstitialInitSuccessEvent()
    {
        Logger.Log("====>>OpenAdEvent: InterstitialInitSuccessEvent");
        InterstitialInit = true;
        RequestInterstitial();
    }

    private void InterstitialInitFailEvent(IronSourceError error)
    {
        Logger.Log("====>>OpenAdEvent: InterstitialInitFailEvent");
        InterstitialInit = false;
    }

    private void InterstitialReadyEvent()
    {
        Logger.Log("====>>OpenAdEvent: InterstitialReadyEvent");
    }

    /// <summary>
    /// Called from NativeAdListener.OnError with the SDK code and message wrapped in an
    /// IronSourceError. It only logs, so no retry follows from here.
    /// </summary>
    private void InterstitialLoadFailedEvent(IronSourceError error)
    {
        Logger.Log("====>>OpenAdEvent: InterstitialLoadFailedEvent, code: " +
            error.getCode() + ", description : " + error.getDescription());
    }

    /// <summary>
    /// Reloads through AdNative directly instead of RequestInterstitial, so a new load is sent even
    /// while mIntersititialAd is still set.
    /// </summary>
    private void InterstitialShowSuccessEvent()
    {
        Logger.Log("====>>OpenAdEvent: InterstitialShowSuccessEvent");
        AdNative.LoadNativeAd(InterstitialAdSlot, nativeAdListener);
    }

    private void InterstitialShowFailEvent(IronSourceError error)
    {
        Logger.Log("====>>OpenAdEvent: InterstitialShowFailEvent, code :  " +
            error.getCode() +
            ", description : " + error.getDescription());
        AdNative.LoadNativeAd(InterstitialAdSlot, nativeAdListener);
    }

    private void InterstitialAdClickedEvent()
    {
        Logger.Log("====>>OpenAdEvent: InterstitialAdClickedEvent");
    }

    private void InterstitialAdOpenedEvent()
    {
        Logger.Log("====>>OpenAdEvent: InterstitialAdOpenedEvent");
    }

    /// <summary>
    /// Goes through RequestInterstitial, so no load is sent while mIntersititialAd is still held.
    /// </summary>
    private void InterstitialAdClosedEvent()
    {
        Logger.Log("====>>OpenAdEvent: InterstitialAdClosedEvent");
        RequestInterstitial();
    }

    private void ISAvailability(bool available)
    {
    }
    #endregion

    #region 激励回调
    void RewardedVideoInitSuccessEvent()
    {
        Logger.Log("====>>OpenAdEvent: Init rewarded video success ");
        RewardInit = true;
    }

    void RewardedVideoInitFailEvent(IronSourceError error)
    {
        Logger.Log("====>>OpenAdEvent: Init rewarded video error " + error);
        RewardInit = false;
    }

    void RewardedVideoAdOpenedEvent()
    {
    }

    /// <summary>
    /// Reached from RewardAdInteractionListener.OnAdClose. It starts the replacement load itself
    /// instead of through CacheVideoAd's guard.
    /// </summary>
    void RewardedVideoAdClosedEvent()
    {
        PluginManager.videoShow = false;
        TurnVolume(true);
        Debug.LogError("====>>开始加载新的激励视频广告");
        RenvevoUtil.GetInstance().TEAAdAction("gt_ad_request", "", "");
        // The ad just shown is spent: it is dropped, so no video counts as available until the new
        // load below answers.
        rewardAd = null;
        AdNative.LoadRewardVideoAd(videoAdSlot, rewardVideoAdListener);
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

    /// <summary>
    /// Reached from OnVideoComplete, right after VideoEndEvent.
    /// </summary>
    void RewardedVideoAdRewardedEvent()
    {
        Logger.Log("====>>OpenAdEvent: Rewarded video ad");
        PluginManager.videoShow = false; 
        // This is the only place the stored callback is invoked, always with true, and it runs on
        // video completion; a video shown without a callback reports to nobody.
        if (showRewardVideoResult != null)
        {
            showRewardVideoResult(true);
        }
        TurnVolume(true);
        // If OnAdClose has not fired yet, rewardAd is still set and CacheVideoAd returns early. In
        // that case the replacement load starts in RewardedVideoAdClosedEvent.
        CacheVideoAd();
        OnVideoAdFinished();
    }
    #endregion

    /// <summary>
    /// Receives rewarded load results. On error it only logs, leaving rewardAd null so that the
    /// next CacheVideoAd or IsVideoAdAvailable call requests again.
    /// </summary>
    class RewardVideoAdListener : IRewardVideoAdListener
    {
        private AdAdapterOpenAd adapter;
        public RewardVideoAdListener(AdAdapterOpenAd adapter)
        {
            this.adapter = adapter;
        }

        public void OnError(int code, string message)
        {
            Debug.LogError("====>>OnRewardError: " + message);
        }

        public void OnRewardVideoAdLoad(RewardVideoAd ad)
        {
            Debug.Log("====>>OnRewardVideoAdLoad");
            // Both listeners are attached before the ad is stored on the adapter, so any rewardAd
            // the adapter holds is already wired to its events.
            ad.SetRewardAdInteractionListener(new RewardAdInteractionListener(adapter));
            ad.SetDownloadListener(new AppDownloadListener(adapter));
            adapter.rewardAd = ad;
            RenvevoUtil.GetInstance().TEAAdAction("gt_ad_send", "", "");
        }

        public void OnRewardVideoCached()
        {
            Debug.Log("====>>OnRewardVideoCached");
        }
    }

    /// <summary>
    /// Receives interstitial load results and forwards errors to InterstitialLoadFailedEvent.
    /// </summary>
    class NativeAdListener : INativeAdListener
    {
        private AdAdapterOpenAd adapter;
        public NativeAdListener(AdAdapterOpenAd adapter)
        {
            this.adapter = adapter;
        }

        public void OnError(int code, string message)
        {
            IronSourceError error = new IronSourceError(code, message);
            Debug.LogError("====>>OnNativeAdError: " + message);
            adapter.InterstitialLoadFailedEvent(error);
        }

        public void OnNativeAdLoad(AndroidJavaObject list, NativeAd ad)
        {
            // Only the first element of the Java list is kept. An empty list leaves
            // mIntersititialAd as it was, yet InterstitialReadyEvent still fires.
            if (list.Call<int>("size") > 0)
            {
                adapter.mIntersititialAd = list.Call<AndroidJavaObject>("get", 0);
            }
            Debug.Log("====>>OnNativeAdLoad");
            adapter.InterstitialReadyEvent();
        }
    }

    /// <summary>
    /// Maps interstitial display callbacks onto the adapter: show triggers a reload, click only
    /// logs, and dismiss goes through RequestInterstitial.
    /// </summary>
    class NativeAdInteractionListener : IInteractionAdInteractionListener
    {
        private AdAdapterOpenAd adapter;
        public NativeAdInteractionListener(AdAdapterOpenAd adapter)
        {
            this.adapter = adapter;
        }

        public void OnAdShow()
        {
            Debug.Log("====>>NativeAd show");
            adapter.InterstitialShowSuccessEvent();
        }

        public void OnAdClicked()
        {
            Debug.Log("====>>NativeAd click");
            adapter.InterstitialAdClickedEvent();
        }

        public void OnAdDismiss()
        {
            Debug.Log("====>>NativeAd close");
            adapter.InterstitialAdClosedEvent();
        }
    }

    /// <summary>
    /// Maps rewarded playback callbacks onto the adapter: show fires the opened and start events,
    /// completion invokes the result callback, and close reloads.
    /// </summary>
    class RewardAdInteractionListener : IRewardAdInteractionListener
    {
        private AdAdapterOpenAd adapter;
        public RewardAdInteractionListener(AdAdapterOpenAd adapter)
        {
            this.adapter = adapter;
        }

        public void OnAdShow()
        {
            Debug.Log("====>>rewardVideoAd show");
            adapter.RewardedVideoAdOpenedEvent();
            adapter.VideoStartEvent();
        }

        public void OnAdVideoBarClick()
        {
            Debug.Log("====>>rewardVideoAd bar click");
        }

        public void OnAdClose()
        {
            Debug.Log("====>>rewardVideoAd close");
            adapter.RewardedVideoAdClosedEvent();
        }

        public void OnVideoComplete()
        {
            Debug.Log("====>>rewardVideoAd complete");
            adapter.VideoEndEvent();
            adapter.RewardedVideoAdRewardedEvent();
        }

        public void OnVideoError()
        {
            Debug.LogError("====>>rewardVideoAd error");
        }

        /// <summary>
        /// Only logs; the result callback is driven by OnVideoComplete, not by this verification.
        /// </summary>
        public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
        {
            Debug.Log("====>>verify:" + rewardVerify + " amount:" + rewardAmount + " name:" + rewardName);
        }
    }

    /// <summary>
    /// Routes app-download outcomes into the rewarded init events. A failure becomes an
    /// IronSourceError with code 1 and the file name as its message and sets RewardInit to false; a
    /// finished download sets RewardInit to true.
    /// </summary>
    class AppDownloadListener : IAppDownloadListener
    {
        private AdAdapterOpenAd adapter;
        public AppDownloadListener(AdAdapterOpenAd adapter)
        {
            this.adapter = adapter;
        }

        public void OnIdle()
        {
        }

        public void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.Log("====>>下载中，点击下载区域暂停");
        }

        public void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.Log("====>>下载暂停，点击下载区域继续");
        }

        public void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.LogError("====>>下载失败，点击下载区域重新下载");
            IronSourceError error = new IronSourceError(1, fileName);
            adapter.RewardedVideoInitFailEvent(error);
        }

        public void OnDownloadFinished(long totalBytes, string fileName, string appName)
        {
            Debug.Log("====>>下载完成，点击下载区域重新下载");
            adapter.RewardedVideoInitSuccessEvent();
        }

        public void OnInstalled(string fileName, string appName)
        {
            Debug.Log("====>>安装完成，点击下载区域打开");
        }
    }
}
