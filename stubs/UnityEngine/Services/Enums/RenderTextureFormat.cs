// Stand-in for the Unity engine: UnityEngine.RenderTextureFormat (render texture pixel format).
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
    }
}
