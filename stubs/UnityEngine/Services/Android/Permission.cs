// Stand-in for the Unity engine: UnityEngine.Android.Permission. Every permission counts as
// granted (the camera for the QR reader included), so the callers' granted paths run.
namespace UnityEngine.Android
{
    public struct Permission
    {
        public static bool HasUserAuthorizedPermission(string permission) => true;

        /// <summary>Nothing to ask: the permission is already granted.</summary>
        public static void RequestUserPermission(string permission)
        {
        }
    }
}
