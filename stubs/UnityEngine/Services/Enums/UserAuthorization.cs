// Stand-in for the Unity engine: UnityEngine.UserAuthorization (device permission kinds).
namespace UnityEngine
{
    public enum UserAuthorization
    {
        WebCam = 1,
    }
}
