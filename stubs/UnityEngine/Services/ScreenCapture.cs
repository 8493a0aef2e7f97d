// Stand-in for the Unity engine: UnityEngine.ScreenCapture. Nothing is rendered here, so a
// screenshot is a black PNG of the screen's size; it is written at once to
// persistentDataPath/filename (an absolute filename is used as it is), so a later read finds it.
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            int w = Screen.width;
            int h = Screen.height;
            Color32[] pixels = new Color32[w * h];
            Color32 black = new Color32(0, 0, 0, 255);
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = black;
            }
            string path = Path.Combine(Application.persistentDataPath, filename);
            File.WriteAllBytes(path, PngWriter.Encode(pixels, w, h));
        }
    }
}
