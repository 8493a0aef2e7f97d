// Stand-in for the Unity engine: UnityEngine.Collision2D, seen from the receiver: collider is what
// it hit, otherCollider its own. The host makes one per contact (Host.Contact); the single contact
// point and normal come from the two shapes' geometry at that moment.
namespace UnityEngine
{
    public class Collision2D
    {
        private readonly Collider2D m_Collider;
        private readonly Collider2D m_OtherCollider;
        private readonly ContactPoint2D[] m_Contacts;

        internal Collision2D(Collider2D collider, Collider2D otherCollider)
        {
            m_Collider = collider;
            m_OtherCollider = otherCollider;
            m_Contacts = new[] { Contact(collider, otherCollider) };
        }

        public Collider2D collider => m_Collider;
        public Collider2D otherCollider => m_OtherCollider;
        public Rigidbody2D rigidbody => m_Collider.attachedRigidbody;
        public GameObject gameObject => m_Collider.gameObject;
        public Transform transform => m_Collider.transform;
        public ContactPoint2D[] contacts => (ContactPoint2D[])m_Contacts.Clone();
        public int contactCount => m_Contacts.Length;

        public ContactPoint2D GetContact(int index)
        {
            return m_Contacts[index];
        }

        /// <summary>
        /// Normal from a to b. Circles use the line between centres (or from the nearest point of the
        /// other's box to the centre); boxes use the axis of least overlap. The point lies on a's
        /// surface (box: the middle of the overlap).
        /// </summary>
        private static ContactPoint2D Contact(Collider2D a, Collider2D b)
        {
            var circleA = a as CircleCollider2D;
            var circleB = b as CircleCollider2D;
            if (circleA != null && circleB != null)
            {
                Vector2 n = Direction(circleB.worldCenter - circleA.worldCenter, Vector2.up);
                return new ContactPoint2D(circleA.worldCenter + n * circleA.worldRadius, n);
            }
            if (circleB != null)
            {
                Vector2 p = Closest(a.bounds, circleB.worldCenter);
                if (p != circleB.worldCenter)
                {
                    return new ContactPoint2D(p, Direction(circleB.worldCenter - p, Vector2.up));
                }
            }
            if (circleA != null)
            {
                Vector2 p = Closest(b.bounds, circleA.worldCenter);
                if (p != circleA.worldCenter)
                {
                    return new ContactPoint2D(p, Direction(p - circleA.worldCenter, Vector2.up));
                }
            }
            Bounds ba = a.bounds;
            Bounds bb = b.bounds;
            Vector2 d = bb.center - ba.center;
            float overlapX = ba.extents.x + bb.extents.x - Mathf.Abs(d.x);
            float overlapY = ba.extents.y + bb.extents.y - Mathf.Abs(d.y);
            Vector2 normal = overlapX < overlapY
                ? new Vector2(d.x < 0f ? -1f : 1f, 0f)
                : new Vector2(0f, d.y < 0f ? -1f : 1f);
            Vector2 lo = new Vector2(Mathf.Max(ba.min.x, bb.min.x), Mathf.Max(ba.min.y, bb.min.y));
            Vector2 hi = new Vector2(Mathf.Min(ba.max.x, bb.max.x), Mathf.Min(ba.max.y, bb.max.y));
            return new ContactPoint2D((lo + hi) * 0.5f, normal);
        }

        private static Vector2 Closest(Bounds box, Vector2 point)
        {
            return new Vector2(Mathf.Clamp(point.x, box.min.x, box.max.x), Mathf.Clamp(point.y, box.min.y, box.max.y));
        }

        private static Vector2 Direction(Vector2 v, Vector2 fallback)
        {
            float length = v.magnitude;
            return length > 1e-6f ? v / length : fallback;
        }
    }
}
