// Stand-in for the Unity engine: UnityEngine.ForceMode2D (how a 2D force is applied).
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
    }
}
