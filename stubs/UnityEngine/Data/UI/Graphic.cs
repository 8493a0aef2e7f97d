// Stand-in for the Unity engine: UnityEngine.UI.Graphic (plain data: colour, material).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;

        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        /// <summary>The shared material used by every Graphic that has none of its own.</summary>
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null)
                {
                    s_DefaultUI = new Material(Shader.Find("UI/Default"));
                    s_DefaultUI.name = "Default UI Material";
                }
                return s_DefaultUI;
            }
        }

        public virtual Color color { get => m_Color; set => m_Color = value; }

        /// <summary>The assigned material, else the shared default (changing that one changes all).</summary>
        public virtual Material material { get => m_Material != null ? m_Material : defaultGraphicMaterial; set => m_Material = value; }
        public RectTransform rectTransform => transform as RectTransform;

        internal static void ResetState()
        {
            s_DefaultUI = null;
        }
    }
}
