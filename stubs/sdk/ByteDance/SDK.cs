// Stand-in for the ByteDance.Union (Pangle) ads SDK: the entry point that hands out the ad loader.
namespace ByteDance.Union
{
    public static class SDK
    {
        public static AdNative CreateAdNative()
        {
            return new AdNative();
        }
    }
}
