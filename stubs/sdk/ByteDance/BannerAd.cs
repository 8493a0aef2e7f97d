// Stand-in for the ByteDance.Union (Pangle) ads SDK: a banner ad. The loader takes no request for
// this kind, so no instance is ever handed to the game; the type exists for the listener interfaces
// that name it.
namespace ByteDance.Union
{
    public class BannerAd
    {
    }
}
