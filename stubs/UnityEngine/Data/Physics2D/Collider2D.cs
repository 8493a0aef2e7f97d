// Stand-in for the Unity engine: UnityEngine.Collider2D (plain data, no simulation). bounds is the
// world box of the shape (from the transform); Physics2D queries and Collision2D contacts use it.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        /// <summary>The Rigidbody2D on this GameObject or its nearest parent.</summary>
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>World-space box around the shape (z extent 0).</summary>
        public Bounds bounds => WorldBounds();

        internal virtual Bounds WorldBounds()
        {
            Vector2[] points = WorldOutline();
            var box = new Bounds(new Vector3(points[0].x, points[0].y, transform.position.z), Vector3.zero);
            foreach (Vector2 p in points)
            {
                box.Encapsulate(new Vector3(p.x, p.y, transform.position.z));
            }
            return box;
        }

        /// <summary>Local shape points (before offset) whose world box is the collider's bounds.</summary>
        internal virtual Vector2[] LocalOutline()
        {
            return new[] { Vector2.zero };
        }

        private Vector2[] WorldOutline()
        {
            Vector2[] points = LocalOutline();
            var world = new Vector2[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                world[i] = transform.TransformPoint(points[i] + offset);
            }
            return world;
        }

        /// <summary>Shape-circle overlap; by default the shape's bounds stand for the shape.</summary>
        internal virtual bool OverlapsCircle(Vector2 center, float radius)
        {
            return (Closest(bounds, center) - center).sqrMagnitude <= radius * radius;
        }

        /// <summary>The point of the box (x/y) nearest to <paramref name="point"/>.</summary>
        internal static Vector2 Closest(Bounds box, Vector2 point)
        {
            return new Vector2(Mathf.Clamp(point.x, box.min.x, box.max.x), Mathf.Clamp(point.y, box.min.y, box.max.y));
        }

        /// <summary>
        /// Distance along a ray (unit direction) to where it enters the shape, 0 when the origin is
        /// inside; false when it misses. By default the shape's bounds stand for the shape.
        /// </summary>
        internal virtual bool Raycast(Vector2 origin, Vector2 direction, out float distance)
        {
            Bounds box = bounds;
            float tMin = 0f;
            float tMax = float.PositiveInfinity;
            distance = 0f;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y;
                float d = axis == 0 ? direction.x : direction.y;
                float lo = axis == 0 ? box.min.x : box.min.y;
                float hi = axis == 0 ? box.max.x : box.max.y;
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
                if (tMin > tMax)
                {
                    return false;
                }
            }
            distance = tMin;
            return true;
        }
    }
}
