// Stand-in for the Unity engine: UnityEngine.MeshRenderer (plain data; nothing is drawn).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
