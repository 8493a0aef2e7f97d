// Stand-in for the Unity engine: UnityEngine.FilterMode (texture filtering).
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
    }
}
