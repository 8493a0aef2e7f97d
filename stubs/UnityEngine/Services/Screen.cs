// Stand-in for the Unity engine: UnityEngine.Screen (screen size in pixels; a 1080x1920 portrait
// phone unless the host sets another).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        /// <summary>Host hook: sets the screen size.</summary>
        internal static void SetSize(int newWidth, int newHeight)
        {
            width = newWidth;
            height = newHeight;
        }
    }
}
