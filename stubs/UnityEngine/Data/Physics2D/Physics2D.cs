// Stand-in for the Unity engine: UnityEngine.Physics2D. Nothing is simulated; the queries test the
// enabled colliders on active objects geometrically (circles exactly, other shapes by their world
// box).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Physics2D
    {
        private static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);

        public static Vector2 gravity { get; set; } = DefaultGravity;

        /// <summary>All layers but Ignore Raycast (2).</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>Every collider on the mask's layers that the ray meets, nearest first; colliders holding the origin are hit at distance 0.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in QueryColliders())
            {
                float at;
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(origin, dir, out at) && at <= distance)
                {
                    hits.Add(new RaycastHit2D(collider, origin + dir * at, at));
                }
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            var found = new List<Collider2D>();
            foreach (Collider2D collider in QueryColliders())
            {
                if (collider.OverlapsCircle(point, radius))
                {
                    found.Add(collider);
                }
            }
            return found.ToArray();
        }

        private static IEnumerable<Collider2D> QueryColliders()
        {
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.isActiveAndEnabled)
                {
                    yield return collider;
                }
            }
        }

        internal static void ResetState()
        {
            gravity = DefaultGravity;
        }
    }
}
