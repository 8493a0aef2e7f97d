// Stand-in for the Unity engine: UnityEngine.SpriteRenderer (plain data; nothing is drawn).
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;

        internal override string DefaultShaderName => "Sprites/Default";

        /// <summary>In Simple draw mode, assigning a sprite sets size to the sprite's size in world units, as in Unity.</summary>
        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                m_Sprite = value;
                if (m_Sprite != null && drawMode == SpriteDrawMode.Simple)
                {
                    size = m_Sprite.rect.size / m_Sprite.pixelsPerUnit;
                }
            }
        }

        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; } = SpriteDrawMode.Simple;
        public Vector2 size { get; set; } = Vector2.one;
    }
}
