// Stand-in for the ByteDance.Union (Pangle) ads SDK: a feed ad. No ad ever loads here, so no
// instance is ever handed to the game; the type exists for the listener interfaces that name it.
namespace ByteDance.Union
{
    public class FeedAd
    {
    }
}
