// Stand-in for the ByteDance.Union (Pangle) ads SDK: a loaded rewarded video. Shown, it plays to
// the end over the next frames and reports to its interaction listener what a watched video
// reports: shown, then completed, reward verified (the slot's reward) and closed. A video plays
// once; shown again, it reports OnVideoError.
using System.Collections;

namespace ByteDance.Union
{
    public class RewardVideoAd
    {
        private readonly AdSlot slot;
        private IRewardAdInteractionListener interactionListener;
        private IAppDownloadListener downloadListener;
        private bool shown;

        internal RewardVideoAd(AdSlot slot)
        {
            this.slot = slot;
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
            Answers.Later(Play(interactionListener, shown));
            shown = true;
        }

        private IEnumerator Play(IRewardAdInteractionListener listener, bool again)
        {
            yield return null;
            if (listener == null)
            {
                yield break;
            }
            if (again)
            {
                listener.OnVideoError();
                yield break;
            }
            listener.OnAdShow();
            yield return null;
            listener.OnVideoComplete();
            listener.OnRewardVerify(true, slot.rewardAmount, slot.rewardName);
            listener.OnAdClose();
        }
    }
}
