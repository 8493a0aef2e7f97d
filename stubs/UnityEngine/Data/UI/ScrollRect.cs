// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect. Positions and velocity are plain data;
// a left-button drag moves content by the pointer delta, and onValueChanged reports the normalized
// position in the LateUpdate after it changes. Not sealed, and OnDrag is virtual: ScrolRectDrag
// overrides it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        private Vector2? m_PrevPosition;

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get; set; } = true;
        public Vector2 velocity { get; set; }
        public float verticalNormalizedPosition { get; set; }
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
            if (m_PrevPosition != position)
            {
                m_PrevPosition = position;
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
    }
}
