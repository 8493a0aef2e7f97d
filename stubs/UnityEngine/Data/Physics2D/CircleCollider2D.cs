// Stand-in for the Unity engine: UnityEngine.CircleCollider2D (radius as data; a true circle for
// queries and contacts, scaled by the larger of the transform's x/y scale as in Unity).
namespace UnityEngine
{
    /// <summary>
    /// Queries treat it as an exact circle; a ray starting inside hits at distance 0, and one
    /// heading away or passing by gets no hit.
    /// </summary>
    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal Vector2 worldCenter => transform.TransformPoint(offset);

        internal float worldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }

        internal override Bounds WorldBounds()
        {
            float r = worldRadius;
            Vector2 c = worldCenter;
            return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(2f * r, 2f * r, 0f));
        }

        internal override bool OverlapsCircle(Vector2 center, float radius)
        {
            float reach = worldRadius + radius;
            return (worldCenter - center).sqrMagnitude <= reach * reach;
        }

        internal override bool Raycast(Vector2 origin, Vector2 direction, out float distance)
        {
            Vector2 toOrigin = origin - worldCenter;
            float r = worldRadius;
            float c = toOrigin.sqrMagnitude - r * r;
            distance = 0f;
            if (c <= 0f)
            {
                return true;
            }
            float b = Vector2.Dot(toOrigin, direction);
            float disc = b * b - c;
            if (b > 0f || disc < 0f)
            {
                return false;
            }
            distance = -b - Mathf.Sqrt(disc);
            return true;
        }
    }
}
