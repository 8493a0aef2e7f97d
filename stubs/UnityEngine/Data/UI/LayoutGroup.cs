// Stand-in for the Unity engine: UnityEngine.UI.LayoutGroup (only HorizontalLayoutGroup lays out its children here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }
}
