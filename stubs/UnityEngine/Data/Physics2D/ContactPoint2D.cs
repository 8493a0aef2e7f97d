// Stand-in for the Unity engine: UnityEngine.ContactPoint2D (one contact of a Collision2D).
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        private readonly Vector2 m_Normal;

        internal ContactPoint2D(Vector2 normal)
        {
            m_Normal = normal;
        }

        /// <summary>Unit normal pointing from the collision's collider (what was hit) towards the receiver's own.</summary>
        public Vector2 normal => m_Normal;
    }
}
