/*
 * Callbacks for a splash ad request: an error code with a message, or the loaded ad.
 */
namespace ByteDance.Union
{
    public interface ISplashAdListener
    {
        void OnError(int code, string message);

        void OnSplashAdLoad(SplashAd ad);
    }
}
