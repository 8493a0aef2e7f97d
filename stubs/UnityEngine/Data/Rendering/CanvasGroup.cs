// Stand-in for the Unity engine: UnityEngine.CanvasGroup (alpha as data; nothing is drawn).
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
