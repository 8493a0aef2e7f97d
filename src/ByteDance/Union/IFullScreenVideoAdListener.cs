/*
 * Callbacks for a full-screen video ad: a load error, the loaded ad, and a separate cached notice.
 */
namespace ByteDance.Union
{
    public interface IFullScreenVideoAdListener
    {
        void OnError(int code, string message);

        void OnFullScreenVideoAdLoad(FullScreenVideoAd ad);

        void OnFullScreenVideoCached();
    }

}
