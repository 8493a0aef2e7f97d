// Stand-in for the Unity engine: UnityEngine.Mesh (vertex and index data; bounds computed from the vertices).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector2[] m_UV = new Vector2[0];
        private Vector2[] m_UV2 = new Vector2[0];
        private int[] m_Indices = new int[0];
        private MeshTopology m_Topology = MeshTopology.Triangles;

        public Mesh()
        {
        }

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])m_UV.Clone(); set => m_UV = (Vector2[])value.Clone(); }
        public Vector2[] uv2 { get => (Vector2[])m_UV2.Clone(); set => m_UV2 = (Vector2[])value.Clone(); }
        public Bounds bounds { get; set; }

        /// <summary>
        /// The submesh argument is ignored and one index list serves the whole mesh, unlike Unity,
        /// which keeps indices per submesh and rejects indices past the vertex count.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds = true)
        {
            m_Indices = (int[])indices.Clone();
            m_Topology = topology;
            if (calculateBounds)
            {
                RecalculateBounds();
            }
        }

        /// <summary>The smallest box holding every vertex (an empty box at the origin when there are none).</summary>
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = m_Vertices[0];
            Vector3 max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
