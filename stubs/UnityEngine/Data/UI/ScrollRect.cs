// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect. Velocity is plain data, and so is the
// vertical position while the content fits its viewport; a left-button drag moves content by the
// pointer delta, and onValueChanged reports the normalized position in the LateUpdate after it or
// the content's position changes. Not sealed, and OnDrag is virtual: ScrolRectDrag overrides it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        private Vector2? m_PrevPosition;
        private Vector2 m_PrevContentPosition;
        private float m_VerticalNormalizedPosition;

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get; set; } = true;
        public Vector2 velocity { get; set; }

        /// <summary>How far the content's bottom edge lies below the viewport's, over the height that
        /// does not fit (1 at the top end, 0 at the bottom end); setting it moves the content. Plain
        /// data while the content fits or is missing.</summary>
        public float verticalNormalizedPosition
        {
            get
            {
                float hidden = HiddenHeight();
                return hidden > 0f ? (m_Viewport.rect.yMin - (m_Content.anchoredPosition.y + m_Content.rect.yMin)) / hidden : m_VerticalNormalizedPosition;
            }
            set
            {
                float hidden = HiddenHeight();
                if (hidden > 0f)
                {
                    m_Content.anchoredPosition = new Vector2(m_Content.anchoredPosition.x, m_Viewport.rect.yMin - m_Content.rect.yMin - value * hidden);
                }
                m_VerticalNormalizedPosition = value;
            }
        }

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        /// <summary>x: how far the content's left edge has moved past the viewport's, over the width
        /// that does not fit (0 at the left end, 1 at the right end); y: verticalNormalizedPosition.</summary>
        public Vector2 normalizedPosition
        {
            get
            {
                float x = 0f;
                if (m_Content != null && m_Viewport != null)
                {
                    float hidden = m_Content.rect.width - m_Viewport.rect.width;
                    if (hidden > 0f)
                    {
                        x = (m_Viewport.rect.xMin - (m_Content.anchoredPosition.x + m_Content.rect.xMin)) / hidden;
                    }
                }
                return new Vector2(x, verticalNormalizedPosition);
            }
        }

        protected virtual void LateUpdate()
        {
            Vector2 position = normalizedPosition;
            Vector2 contentPosition = m_Content != null ? m_Content.anchoredPosition : Vector2.zero;
            if (m_PrevPosition != position || m_PrevContentPosition != contentPosition)
            {
                m_PrevPosition = position;
                m_PrevContentPosition = contentPosition;
                onValueChanged.Invoke(position);
            }
        }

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

        private float HiddenHeight() => m_Content != null && m_Viewport != null ? m_Content.rect.height - m_Viewport.rect.height : 0f;
    }
}
