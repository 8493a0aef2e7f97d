// Stand-in for the Unity engine: UnityEngine.Space (coordinate space of a transform operation).
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1,
    }
}
