// Stand-in for the Unity engine: UnityEngine.Sprite. Every sprite here is a blank placeholder
// (Resources.Load, the host): 100 x 100 pixels, centred pivot, 100 pixels per unit. Its physics
// shape is the fallback Unity generates: the sprite's rectangle.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private const float Size = 100f;

        public Rect rect => new Rect(0f, 0f, Size, Size);

        /// <summary>In pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot => new Vector2(Size / 2f, Size / 2f);
        public float pixelsPerUnit => 100f;

        public int GetPhysicsShapeCount()
        {
            return 1;
        }

        /// <summary>Fills physicsShape with the rectangle's corners in local units around the pivot; returns the point count.</summary>
        public int GetPhysicsShape(int shapeIdx, List<Vector2> physicsShape)
        {
            float left = -pivot.x / pixelsPerUnit;
            float bottom = -pivot.y / pixelsPerUnit;
            float right = (rect.width - pivot.x) / pixelsPerUnit;
            float top = (rect.height - pivot.y) / pixelsPerUnit;
            physicsShape.Clear();
            physicsShape.Add(new Vector2(left, bottom));
            physicsShape.Add(new Vector2(right, bottom));
            physicsShape.Add(new Vector2(right, top));
            physicsShape.Add(new Vector2(left, top));
            return physicsShape.Count;
        }
    }
}
