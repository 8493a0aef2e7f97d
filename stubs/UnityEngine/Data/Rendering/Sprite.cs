// Stand-in for the Unity engine: UnityEngine.Sprite (a rect of a texture with a pivot). Its physics
// shape is the fallback Unity generates: the sprite's rectangle.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;
        private float m_PixelsPerUnit;

        /// <summary>Blank placeholder (Resources.Load, the host): 100 x 100 pixels, centred pivot, 100 pixels per unit.</summary>
        public Sprite() : this(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f)
        {
        }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            m_Texture = texture;
            m_Rect = rect;
            m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            m_PixelsPerUnit = pixelsPerUnit;
        }

        /// <summary>pivot is relative to the rect (0..1); the sprite's pivot property is in pixels.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite(texture, rect, pivot, pixelsPerUnit);
        }

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;

        /// <summary>In pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot => m_Pivot;
        public float pixelsPerUnit => m_PixelsPerUnit;

        public int GetPhysicsShapeCount()
        {
            return 1;
        }

        /// <summary>Fills physicsShape with the rectangle's corners in local units around the pivot; returns the point count.</summary>
        public int GetPhysicsShape(int shapeIdx, List<Vector2> physicsShape)
        {
            float left = -m_Pivot.x / m_PixelsPerUnit;
            float bottom = -m_Pivot.y / m_PixelsPerUnit;
            float right = (m_Rect.width - m_Pivot.x) / m_PixelsPerUnit;
            float top = (m_Rect.height - m_Pivot.y) / m_PixelsPerUnit;
            physicsShape.Clear();
            physicsShape.Add(new Vector2(left, bottom));
            physicsShape.Add(new Vector2(right, bottom));
            physicsShape.Add(new Vector2(right, top));
            physicsShape.Add(new Vector2(left, top));
            return physicsShape.Count;
        }
    }
}
