// Stand-in for the Unity engine, internal: one loaded (or once loaded) scene, the scene of the
// DontDestroyOnLoad objects, or the home of prefab assets. Not part of Unity's API.
namespace UnityEngine.StandIn
{
    internal sealed class SceneData
    {
        private static int lastHandle;

        internal readonly int handle = ++lastHandle;
        internal readonly string name;
        internal readonly int buildIndex;
        internal readonly bool isAsset;
        internal bool loaded = true;

        internal SceneData(string name, int buildIndex, bool isAsset = false)
        {
            this.name = name;
            this.buildIndex = buildIndex;
            this.isAsset = isAsset;
        }
    }
}
