// Stand-in for the ByteDance.Union (Pangle) ads SDK: a loaded rewarded video. No ad ever loads
// here, so the SDK never hands one out; were one shown, there is no video to play, and the
// interaction listener hears OnVideoError.
namespace ByteDance.Union
{
    public class RewardVideoAd
    {
        private IRewardAdInteractionListener interactionListener;
        private IAppDownloadListener downloadListener;

        private RewardVideoAd()
        {
        }

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener)
        {
            interactionListener = listener;
        }

        public void SetDownloadListener(IAppDownloadListener listener)
        {
            downloadListener = listener;
        }

        public void ShowRewardVideoAd()
        {
            if (interactionListener != null)
                interactionListener.OnVideoError();
        }
    }
}
