// Stand-in for the Unity engine: UnityEngine.Canvas (settings as data; nothing is drawn).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        /// <summary>1 unless set (CanvasScaler does not compute it here).</summary>
        public float scaleFactor { get; set; } = 1f;
        public bool overrideSorting { get; set; }

        /// <summary>Layout is not computed here, so there is nothing to bring up to date.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }
}
