// Stand-in for the Unity engine: UnityEngine.Collision2D, seen from the receiver: collider is what
// it hit. The host makes one per contact (Host.Contact); the single contact's normal comes from the
// two shapes' geometry at that moment.
namespace UnityEngine
{
    public class Collision2D
    {
        private readonly Collider2D m_Collider;
        private readonly ContactPoint2D[] m_Contacts;

        internal Collision2D(Collider2D collider, Collider2D otherCollider)
        {
            m_Collider = collider;
            m_Contacts = new[] { Contact(collider, otherCollider) };
        }

        public Collider2D collider => m_Collider;
        public GameObject gameObject => m_Collider.gameObject;
        public Transform transform => m_Collider.transform;
        public ContactPoint2D[] contacts => (ContactPoint2D[])m_Contacts.Clone();

        public ContactPoint2D GetContact(int index)
        {
            return m_Contacts[index];
        }

        /// <summary>
        /// Normal from a to b. Circles use the line between centres (or from the nearest point of the
        /// other's box to the centre); boxes use the axis of least overlap.
        /// </summary>
        private static ContactPoint2D Contact(Collider2D a, Collider2D b)
        {
            var circleA = a as CircleCollider2D;
            var circleB = b as CircleCollider2D;
            if (circleA != null && circleB != null)
            {
                return new ContactPoint2D(Direction(circleB.worldCenter - circleA.worldCenter));
            }
            if (circleB != null)
            {
                Vector2 p = Collider2D.Closest(a.bounds, circleB.worldCenter);
                if (p != circleB.worldCenter)
                {
                    return new ContactPoint2D(Direction(circleB.worldCenter - p));
                }
            }
            if (circleA != null)
            {
                Vector2 p = Collider2D.Closest(b.bounds, circleA.worldCenter);
                if (p != circleA.worldCenter)
                {
                    return new ContactPoint2D(Direction(p - circleA.worldCenter));
                }
            }
            Bounds ba = a.bounds;
            Bounds bb = b.bounds;
            Vector2 d = bb.center - ba.center;
            float overlapX = ba.extents.x + bb.extents.x - Mathf.Abs(d.x);
            float overlapY = ba.extents.y + bb.extents.y - Mathf.Abs(d.y);
            return new ContactPoint2D(overlapX < overlapY
                ? new Vector2(d.x < 0f ? -1f : 1f, 0f)
                : new Vector2(0f, d.y < 0f ? -1f : 1f));
        }

        /// <summary>The unit vector along v; up when v is (nearly) zero.</summary>
        private static Vector2 Direction(Vector2 v)
        {
            float length = v.magnitude;
            return length > 1e-6f ? v / length : Vector2.up;
        }
    }
}
