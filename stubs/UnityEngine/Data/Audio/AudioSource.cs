// Stand-in for the Unity engine: UnityEngine.AudioSource (plain data; no sound). A source plays from
// Play() until Stop(); since every clip here is empty, a non-looping one has played its clip through
// at once, unless its pitch is 0 or its clip was taken away (then playback never reaches the end).
namespace UnityEngine
{
    public sealed class AudioSource : AudioBehaviour
    {
        private float m_Volume = 1f;
        private float m_Pitch = 1f;

        private bool m_Playing;

        public AudioClip clip { get; set; }

        /// <summary>Clamped to 0..1, as in Unity.</summary>
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

        /// <summary>Clamped to -3..3, as in Unity.</summary>
        public float pitch { get => m_Pitch; set => m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !loop && clip != null && m_Pitch != 0f)
                {
                    m_Playing = false;
                }
                return m_Playing;
            }
        }

        /// <summary>Does nothing without a clip or on a disabled source / inactive object, as in Unity.</summary>
        public void Play()
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
