// Stand-in for the Unity engine: UnityEngine.UI.Text (plain data; nothing is laid out or drawn).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;

        /// <summary>Null is stored as the empty string, as in Unity.</summary>
        public virtual string text { get => m_Text; set => m_Text = value ?? string.Empty; }
    }
}
