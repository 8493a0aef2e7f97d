// Stand-in for the Unity engine: UnityEngine.UI.GridLayoutGroup (cell settings as data).
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; } = Vector2.zero;
    }
}
