// Stand-in for the Unity engine: UnityEngine.TextureFormat (texture pixel format).
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        RGB565 = 7,
    }
}
