// Stand-in for the Unity engine: UnityEngine.UI.GraphicRaycaster. Finds the active Graphics below
// this object (every Graphic is a raycast target here) whose rect contains the pointer position,
// treating it as a point on the canvas plane (screen-space canvas); rects come from RectTransform.rect.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            foreach (Graphic graphic in GetComponentsInChildren<Graphic>())
            {
                if (!graphic.IsActive() || graphic.rectTransform == null)
                {
                    continue;
                }
                if (RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, eventData.position, null))
                {
                    resultAppendList.Add(new RaycastResult { gameObject = graphic.gameObject });
                }
            }
        }
    }
}
