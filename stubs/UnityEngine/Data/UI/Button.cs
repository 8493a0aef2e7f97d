// Stand-in for the Unity engine: UnityEngine.UI.Button. onClick is a real UnityEvent (clicks are
// not dispatched here: whoever clicks invokes it).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
