// Stand-in for the Unity engine: EventSystem. Pointer clicks are not dispatched here (tests call the
// handlers directly); a finger drag comes from the host (Host.Drag). IsPointerOverGameObject asks
// the enabled GraphicRaycasters about the touch of that finger, else the mouse.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        /// <summary>The first enabled EventSystem.</summary>
        public static EventSystem current => s_EventSystems.Count > 0 ? s_EventSystems[0] : null;

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        /// <summary>True when an enabled GraphicRaycaster finds a Graphic under the finger pointerId's touch, else under the mouse.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            var eventData = new PointerEventData(this);
            eventData.position = pointerId >= 0 && pointerId < Input.touchCount ? Input.GetTouch(pointerId).position : (Vector2)Input.mousePosition;
            var results = new List<RaycastResult>();
            foreach (GraphicRaycaster raycaster in FindObjectsOfType<GraphicRaycaster>())
            {
                if (raycaster.IsActive())
                {
                    raycaster.Raycast(eventData, results);
                }
            }
            return results.Count > 0;
        }

        internal static void ResetState()
        {
            s_EventSystems.Clear();
        }
    }
}
