// Stand-in for the Unity engine: UnityEngine.RaycastHit2D (one hit of a Physics2D query).
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        private Collider2D m_Collider;

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            m_Collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Collider2D collider => m_Collider;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Vector2 point { get; set; }
        public float distance { get; set; }
    }
}
