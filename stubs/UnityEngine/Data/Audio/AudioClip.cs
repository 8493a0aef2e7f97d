// Stand-in for the Unity engine: UnityEngine.AudioClip (a named clip of a given length; no samples).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float m_Length;

        /// <summary>Blank placeholder (Resources.Load, the host): length 0.</summary>
        public AudioClip()
        {
        }

        /// <summary>Length in seconds.</summary>
        public float length => m_Length;

        /// <summary>A clip of lengthSamples samples per channel at frequency Hz (stream is ignored).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.m_Length = frequency > 0 ? lengthSamples / (float)frequency : 0f;
            return clip;
        }
    }
}
