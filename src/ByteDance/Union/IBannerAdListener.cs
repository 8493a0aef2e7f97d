/*
 * Callbacks for a banner ad request: an error code with a message, or the loaded ad.
 */
namespace ByteDance.Union
{
    public interface IBannerAdListener
    {
        void OnError(int code, string message);

        void OnBannerAdLoad(BannerAd ad);
    }
}
