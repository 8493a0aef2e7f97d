// Stand-in for the Unity engine: UnityEngine.RectTransformUtility. The screen point is taken onto the
// rect's plane (through the camera's orthographic mapping when a camera is given, else as is for a
// screen-space overlay) and tested against the rect in its local space.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f)) : (Vector3)screenPoint;
            Vector3 local = rect.InverseTransformPoint(world);
            return rect.rect.Contains(new Vector2(local.x, local.y));
        }
    }
}
