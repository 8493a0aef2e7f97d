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

        public float value
        {
            get => m_Value;
            set
            {
                float newValue = Mathf.Clamp01(value);
                if (m_Value == newValue)
                {
                    return;
                }
                // Unity's Scrollbar also moves its handle at this point; this stub has no handle
                // to move.
                m_Value = newValue;
                onValueChanged.Invoke(newValue);
            }
        }

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
    }
}
