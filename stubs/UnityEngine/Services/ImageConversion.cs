// Stand-in for the Unity engine: UnityEngine.ImageConversion (texture to PNG).
namespace UnityEngine
{
    public static class ImageConversion
    {
        /// <summary>A real PNG of the texture's current pixels.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            return PngWriter.Encode(tex.GetPixels32(), tex.width, tex.height);
        }
    }
}
