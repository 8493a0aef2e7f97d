// Stand-in for the Unity engine: UnityEngine.BoxCollider2D (size as data).
namespace UnityEngine
{
    /// <summary>
    /// Bounds box the four corners, offset and transformed.
    /// </summary>
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2[] LocalOutline()
        {
            Vector2 half = size * 0.5f;
            return new[]
            {
                new Vector2(-half.x, -half.y), new Vector2(half.x, -half.y),
                new Vector2(half.x, half.y), new Vector2(-half.x, half.y)
            };
        }
    }
}
