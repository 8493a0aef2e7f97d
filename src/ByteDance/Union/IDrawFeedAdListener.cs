/*
 * Callbacks for a draw-feed ad request: an error code with a message, or a read-only list of ads.
 */
using System.Collections.Generic;

namespace ByteDance.Union
{
    public interface IDrawFeedAdListener
    {
        void OnError(int code, string message);

        void OnDrawFeedAdLoad(IReadOnlyList<DrawFeedAd> ads);
    }
}
