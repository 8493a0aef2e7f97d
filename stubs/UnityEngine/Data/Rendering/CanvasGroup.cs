// Stand-in for the Unity engine: UnityEngine.CanvasGroup (alpha and flags as data; Selectable and
// GraphicRaycaster honour interactable and blocksRaycasts).
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
