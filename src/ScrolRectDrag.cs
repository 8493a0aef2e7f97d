/*
 * A scroll view that keeps scrolling only while the mouse is over its content rect. When the mouse
 * leaves that rect, the event's drag target is cleared before the base ScrollRect drag runs, so
 * later drag events stop reaching this view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrolRectDrag : ScrollRect
{
    public override void OnDrag(PointerEventData eventData)
    {
        if (!RectTransformUtility.RectangleContainsScreenPoint(content, Input.mousePosition, Camera.main))
        {
            eventData.pointerDrag = null;
        }
        base.OnDrag(eventData);
    }
}
