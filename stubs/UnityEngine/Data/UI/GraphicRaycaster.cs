// Stand-in for the Unity engine: UnityEngine.UI.GraphicRaycaster. Finds the raycast-target Graphics
// below this object whose rect contains the pointer position, treating it as a point on the canvas
// plane (screen-space canvas); rects come from RectTransform.rect.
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
                if (!graphic.raycastTarget || !graphic.IsActive() || graphic.rectTransform == null)
                {
                    continue;
                }
                if (!BlocksRaycasts(graphic.transform))
                {
                    continue;
                }
                if (RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, eventData.position, null))
                {
                    resultAppendList.Add(new RaycastResult { gameObject = graphic.gameObject, module = this });
                }
            }
        }

        /// <summary>False when an enclosing CanvasGroup (up to one that ignores its parents) blocks raycasts.</summary>
        private static bool BlocksRaycasts(Transform start)
        {
            for (Transform t = start; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.blocksRaycasts)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
            }
            return true;
        }
    }
}
