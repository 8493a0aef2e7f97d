// Stand-in for the Unity engine: UnityEngine.MeshTopology (mesh primitive kind).
namespace UnityEngine
{
    public enum MeshTopology
    {
        Triangles = 0,
        Lines = 3,
    }
}
