// Stand-in for the Unity engine: UnityEngine.Renderer (plain data; nothing is drawn). As in Unity,
// reading material gives this renderer its own copy of the shared material on first use.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material m_SharedMaterial;

        // The copy that material made for each renderer. Kept outside the object, so a clone (which
        // shares the original's material) makes its own copy on first use, as in Unity.
        private static readonly ConditionalWeakTable<Renderer, Material> s_OwnMaterials = new ConditionalWeakTable<Renderer, Material>();

        /// <summary>A renderer added in code starts with the engine's default material, as in Unity.</summary>
        public Renderer()
        {
            m_SharedMaterial = new Material(Shader.Find(DefaultShaderName));
            m_SharedMaterial.name = DefaultShaderName;
        }

        /// <summary>The shader of the default material (and its name).</summary>
        internal virtual string DefaultShaderName => "Standard";
        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set
            {
                m_SharedMaterial = value;
                s_OwnMaterials.Remove(this);
            }
        }

        public Material material
        {
            get
            {
                Material own;
                if (m_SharedMaterial != null && !(s_OwnMaterials.TryGetValue(this, out own) && own == m_SharedMaterial))
                {
                    m_SharedMaterial = new Material(m_SharedMaterial);
                    m_SharedMaterial.name += " (Instance)";
                    s_OwnMaterials.AddOrUpdate(this, m_SharedMaterial);
                }
                return m_SharedMaterial;
            }
            set
            {
                m_SharedMaterial = value;
                s_OwnMaterials.AddOrUpdate(this, value);
            }
        }

        public int sortingOrder { get; set; }
    }
}
