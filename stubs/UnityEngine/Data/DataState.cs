// Stand-in for the Unity engine: resets the static state of the data components (camera callback,
// shader globals, gravity, listener volume, event systems, shared UI material, gizmo colour) for
// UnityEngine.StandIn.Host.Reset().
namespace UnityEngine
{
    internal static class DataState
    {
        internal static void Reset()
        {
            Camera.ResetState();
            Shader.ResetState();
            Gizmos.ResetState();
            Physics2D.ResetState();
            AudioListener.ResetState();
            EventSystems.EventSystem.ResetState();
            UI.Graphic.ResetState();
        }
    }
}
