/*
 * Callbacks for a feed ad request: an error code with a message, or a read-only list of ads.
 */
using System.Collections.Generic;

namespace ByteDance.Union
{
    public interface IFeedAdListener
    {
        void OnError(int code, string message);

        void OnFeedAdLoad(IReadOnlyList<FeedAd> ads);
    }

}
