// Stand-in for the Unity engine: UnityEngine.AudioListener (the global volume as data).
namespace UnityEngine
{
    public sealed class AudioListener : AudioBehaviour
    {
        private static float s_Volume = 1f;

        /// <summary>Global volume 0..1 (clamped), 1 at start.</summary>
        public static float volume { get => s_Volume; set => s_Volume = Mathf.Clamp01(value); }

        internal static void ResetState()
        {
            s_Volume = 1f;
        }
    }
}
