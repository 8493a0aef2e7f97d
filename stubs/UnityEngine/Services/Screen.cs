// Stand-in for the Unity engine: UnityEngine.Screen (screen size in pixels: a 1080x1920 portrait phone).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }
}
