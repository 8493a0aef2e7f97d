// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect. Positions and velocity are plain data;
// a left-button drag moves content by the pointer delta. Not sealed, and OnDrag is virtual:
// ScrolRectDrag overrides it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get; set; } = true;
        public Vector2 velocity { get; set; }
        public float verticalNormalizedPosition { get; set; }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
            {
                return;
            }
            Vector2 delta = eventData.delta;
            if (!horizontal)
            {
                delta.x = 0f;
            }
            m_Content.anchoredPosition += delta;
        }
    }
}
