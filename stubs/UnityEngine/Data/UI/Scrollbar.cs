// Stand-in for the Unity engine: UnityEngine.UI.Scrollbar (value clamped to 0..1; a change invokes onValueChanged).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_Value;

        public float value { get => m_Value; set => Set(value, true); }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        private void Set(float input, bool sendCallback)
        {
            float newValue = Mathf.Clamp01(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            if (sendCallback)
            {
                onValueChanged.Invoke(newValue);
            }
        }
    }
}
