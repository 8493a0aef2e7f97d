/*
 * Callbacks for a reward video ad: a load error, the loaded ad, and a separate cached notice.
 */
namespace ByteDance.Union
{
    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);

        void OnRewardVideoAdLoad(RewardVideoAd ad);

        void OnRewardVideoCached();
    }

}
