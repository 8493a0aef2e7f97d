// Stand-in for the Unity engine: UnityEngine.UI.Selectable (the interactable state as data).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>A press only changes how the widget is drawn (its pressed transition); nothing is drawn here.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }
    }
}
