// Stand-in for the Unity engine: UnityEngine.Gizmos (editor drawing). Nothing is drawn; the colour is kept.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        internal static void ResetState()
        {
            color = Color.white;
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
