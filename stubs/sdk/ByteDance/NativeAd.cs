// Stand-in for the ByteDance.Union (Pangle) ads SDK: a native ad, which the game requests as its
// interstitial. Native requests are never filled here, so no instance is ever handed to the game;
// the type exists for the listener interfaces that name it.
namespace ByteDance.Union
{
    public class NativeAd
    {
    }
}
