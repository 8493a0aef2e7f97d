// Stand-in for the ByteDance.Union (Pangle) ads SDK: the ad loader. No ad is ever available here:
// every load answers at once through the listener's OnError with the SDK's "no ad" code.
namespace ByteDance.Union
{
    public class AdNative
    {
        /// <summary>
        /// The SDK's error code for a request that no ad fills.
        /// </summary>
        private const int NoAd = 20001;

        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            listener.OnError(NoAd, NoAdMessage(adSlot));
        }

        public void LoadNativeAd(AdSlot adSlot, INativeAdListener listener)
        {
            listener.OnError(NoAd, NoAdMessage(adSlot));
        }

        private static string NoAdMessage(AdSlot adSlot)
        {
            return "no ad for code id " + adSlot.codeId;
        }
    }
}
