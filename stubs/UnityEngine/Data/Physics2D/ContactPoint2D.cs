// Stand-in for the Unity engine: UnityEngine.ContactPoint2D (one contact of a Collision2D).
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        private readonly Vector2 m_Point;
        private readonly Vector2 m_Normal;

        internal ContactPoint2D(Vector2 point, Vector2 normal)
        {
            m_Point = point;
            m_Normal = normal;
        }

        public Vector2 point => m_Point;

        /// <summary>Unit normal pointing from the collision's collider towards its otherCollider.</summary>
        public Vector2 normal => m_Normal;
    }
}
