// Stand-in for the Unity engine: UnityEngine.UI.LayoutGroup (children are not laid out here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }
}
