// Stand-in for the Unity engine: UnityEngine.SceneManagement.LoadSceneMode (the stand-in loads Single only).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }
}
