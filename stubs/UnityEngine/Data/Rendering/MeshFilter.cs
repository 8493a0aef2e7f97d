// Stand-in for the Unity engine: UnityEngine.MeshFilter (holds the mesh).
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
