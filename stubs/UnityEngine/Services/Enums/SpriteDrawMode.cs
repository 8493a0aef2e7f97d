// Stand-in for the Unity engine: UnityEngine.SpriteDrawMode (sprite renderer draw mode).
namespace UnityEngine
{
    public enum SpriteDrawMode
    {
        Simple = 0,
        Tiled = 2,
    }
}
