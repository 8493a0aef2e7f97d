// Stand-in for the Unity engine: UnityEngine.Audio.AudioMixer. Exposed parameters are a dictionary:
// SetFloat overrides a parameter, ClearFloat hands it back to the mixer's snapshot (the value is
// then unset here).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        /// <summary>Blank placeholder (Resources.Load, the host).</summary>
        public AudioMixer()
        {
        }

        public AudioMixerUpdateMode updateMode { get; set; } = AudioMixerUpdateMode.Normal;

        public bool SetFloat(string name, float value)
        {
            m_Parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Parameters.TryGetValue(name, out value);
        }

        public bool ClearFloat(string name)
        {
            m_Parameters.Remove(name);
            return true;
        }
    }
}
