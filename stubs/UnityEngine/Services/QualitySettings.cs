// Stand-in for the Unity engine: UnityEngine.QualitySettings (nothing renders here; the value is kept).
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
