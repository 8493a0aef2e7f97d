// Stand-in for the Unity engine: UnityEngine.AudioClip (a named clip; no samples, so every clip here
// is empty).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Blank placeholder (Resources.Load, the host).</summary>
        public AudioClip()
        {
        }
    }
}
