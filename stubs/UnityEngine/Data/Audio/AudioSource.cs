// Stand-in for the Unity engine: UnityEngine.AudioSource (plain data; no sound). A source plays from
// Play() until Stop()/Pause(); a non-looping one also stops when its clip's length has passed
// (unscaled time, scaled by pitch).
namespace UnityEngine
{
    public sealed class AudioSource : AudioBehaviour
    {
        private float m_Volume = 1f;
        private float m_Pitch = 1f;

        private bool m_Playing;
        private float m_StartedAt;

        public AudioClip clip { get; set; }

        /// <summary>Clamped to 0..1, as in Unity.</summary>
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

        /// <summary>Clamped to -3..3, as in Unity.</summary>
        public float pitch { get => m_Pitch; set => m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !loop && Elapsed >= ClipSeconds)
                {
                    m_Playing = false;
                }
                return m_Playing;
            }
        }

        /// <summary>Playback position in seconds within the clip.</summary>
        public float time
        {
            get
            {
                if (!isPlaying)
                {
                    return 0f;
                }
                float seconds = ClipSeconds;
                return seconds > 0f ? (Elapsed % seconds) * Mathf.Abs(m_Pitch) : 0f;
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
            m_StartedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Pause()
        {
            m_Playing = false;
        }

        /// <summary>
        /// Plays a clip once on top of this source without touching its clip or play state (as in
        /// Unity); no sound is made here, so the call leaves nothing behind.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        private float Elapsed
        {
            get { return Time.unscaledTime - m_StartedAt; }
        }

        /// <summary>Real seconds the clip takes at the current pitch.</summary>
        private float ClipSeconds
        {
            get { return clip == null || m_Pitch == 0f ? float.PositiveInfinity : clip.length / Mathf.Abs(m_Pitch); }
        }
    }
}
