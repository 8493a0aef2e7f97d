// Stand-in for the Unity engine: RaycastResult, one UI element found under a screen point.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
