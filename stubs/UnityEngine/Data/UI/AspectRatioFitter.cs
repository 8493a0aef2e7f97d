// Stand-in for the Unity engine: UnityEngine.UI.AspectRatioFitter (the ratio as data; nothing is resized).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }
}
