// Stand-in for the Unity engine: UnityEngine.RenderMode (canvas render mode).
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
    }
}
