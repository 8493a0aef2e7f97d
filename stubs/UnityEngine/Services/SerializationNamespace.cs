// Stand-in for the Unity engine: the namespace UnityEngine.Serialization, which src only names
// in a using directive; this placeholder makes the namespace exist.
namespace UnityEngine.Serialization
{
    internal static class NamespacePlaceholder
    {
    }
}
