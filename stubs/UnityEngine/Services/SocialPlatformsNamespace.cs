// Stand-in for the Unity engine: the namespace UnityEngine.SocialPlatforms, which src only names
// in a using directive; this placeholder makes the namespace exist.
namespace UnityEngine.SocialPlatforms
{
    internal static class NamespacePlaceholder
    {
    }
}
