// Stand-in for the ByteDance.Union (Pangle) ads SDK: the ad loader. Every load answers on the next
// frame, as the SDK does, through its listener: a rewarded-video request loads a video (the slot's
// reward, played to the end when shown); a native (interstitial) request is never filled and
// answers OnError with the SDK's "no ad" code. Only a test's own call to TestNextLoaderFindsNoAd
// makes a request find no ad: then every request of the next loader made does; nothing in the game
// or the player calls it.
using System.Collections;

namespace ByteDance.Union
{
    public class AdNative
    {
        /// <summary>
        /// The SDK's error code for a request that no ad fills.
        /// </summary>
        private const int NoAd = 20001;

        private static bool nextFindsNoAd;

        private readonly bool findsNoAd;

        public AdNative()
        {
            findsNoAd = nextFindsNoAd;
            nextFindsNoAd = false;
        }

        /// <summary>
        /// Test hook: every request of the next loader that SDK.CreateAdNative makes finds no ad.
        /// </summary>
        public static void TestNextLoaderFindsNoAd()
        {
            nextFindsNoAd = true;
        }

        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            Answers.Later(findsNoAd ? NotFilled(adSlot, listener.OnError) : Loaded(adSlot, listener));
        }

        public void LoadNativeAd(AdSlot adSlot, INativeAdListener listener)
        {
            Answers.Later(NotFilled(adSlot, listener.OnError));
        }

        private static IEnumerator Loaded(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            yield return null;
            listener.OnRewardVideoAdLoad(new RewardVideoAd(adSlot));
            listener.OnRewardVideoCached();
        }

        private static IEnumerator NotFilled(AdSlot adSlot, System.Action<int, string> onError)
        {
            yield return null;
            onError(NoAd, "no ad for code id " + adSlot.codeId);
        }
    }
}
