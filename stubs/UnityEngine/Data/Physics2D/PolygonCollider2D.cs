// Stand-in for the Unity engine: UnityEngine.PolygonCollider2D (paths as data; queries use its bounds).
using System;

namespace UnityEngine
{
    public sealed class PolygonCollider2D : Collider2D
    {
        private Vector2[][] m_Paths = { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };

        /// <summary>Changing the count keeps the existing paths; new ones are empty.</summary>
        public int pathCount
        {
            get { return m_Paths.Length; }
            set
            {
                int old = m_Paths.Length;
                Array.Resize(ref m_Paths, value);
                for (int i = old; i < value; i++)
                {
                    m_Paths[i] = new Vector2[0];
                }
            }
        }

        public void SetPath(int index, Vector2[] points)
        {
            m_Paths[index] = (Vector2[])points.Clone();
        }

        internal override Vector2[] LocalOutline()
        {
            int count = 0;
            foreach (Vector2[] path in m_Paths)
            {
                count += path.Length;
            }
            // With every path empty this falls back to the base outline, whereas in Unity a
            // polygon collider with no points has no shape.
            if (count == 0)
            {
                return base.LocalOutline();
            }
            var points = new Vector2[count];
            int i = 0;
            foreach (Vector2[] path in m_Paths)
            {
                path.CopyTo(points, i);
                i += path.Length;
            }
            return points;
        }
    }
}
