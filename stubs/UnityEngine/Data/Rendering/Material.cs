// Stand-in for the Unity engine: UnityEngine.Material (shader and named properties as data).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        /// <summary>
        /// Colours and vectors are kept apart here, so GetColor does not see a value set with
        /// SetVector under the same name, unlike Unity, where both write one shared property.
        /// </summary>
        private readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = string.Empty;
        }

        /// <summary>A copy of the source: same shader, same property values (what Instantiate makes too).</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyProperties(source);
        }

        public Shader shader { get; set; }

        /// <summary>The "_Color" property.</summary>
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        /// <summary>The "_MainTex" texture offset.</summary>
        public Vector2 mainTextureOffset
        {
            get
            {
                Vector2 offset;
                return m_TextureOffsets.TryGetValue("_MainTex", out offset) ? offset : Vector2.zero;
            }
            set { m_TextureOffsets["_MainTex"] = value; }
        }

        private void CopyProperties(Material mat)
        {
            Copy(mat.m_Floats, m_Floats);
            Copy(mat.m_Colors, m_Colors);
            Copy(mat.m_Vectors, m_Vectors);
            Copy(mat.m_TextureOffsets, m_TextureOffsets);
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        /// <summary>Stored as a float, as in Unity.</summary>
        public void SetInt(string name, int value)
        {
            SetFloat(name, value);
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color value;
            return m_Colors.TryGetValue(name, out value) ? value : default(Color);
        }

        public void SetVector(string name, Vector4 value)
        {
            m_Vectors[name] = value;
        }

        /// <summary>Nothing is drawn here; reports the pass as usable.</summary>
        public bool SetPass(int pass)
        {
            return true;
        }

        private static void Copy<T>(Dictionary<string, T> from, Dictionary<string, T> to)
        {
            to.Clear();
            foreach (KeyValuePair<string, T> entry in from)
            {
                to[entry.Key] = entry.Value;
            }
        }
    }
}
