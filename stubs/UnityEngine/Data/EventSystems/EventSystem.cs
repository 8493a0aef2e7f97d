// Stand-in for the Unity engine: EventSystem. Pointer events are not dispatched here (tests call
// the handler methods directly); IsPointerOverGameObject asks the enabled GraphicRaycasters.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        /// <summary>The first enabled EventSystem (the most recently set one moves to the front).</summary>
        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
            set
            {
                s_EventSystems.Remove(value);
                if (value != null)
                {
                    s_EventSystems.Insert(0, value);
                }
            }
        }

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

        /// <summary>
        /// True when a raycast target of an enabled GraphicRaycaster lies under the pointer: touch
        /// pointerId when that touch exists, else the mouse.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            var eventData = new PointerEventData(this);
            eventData.pointerId = pointerId;
            eventData.position = pointerId >= 0 && pointerId < Input.touchCount
                ? Input.GetTouch(pointerId).position
                : (Vector2)Input.mousePosition;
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
