// Stand-in for the Unity engine: UnityEngine.ParticleSystem (plain data; no particles move). A system
// on an active object plays from Play() until Stop(), or until main.duration has passed (scaled
// time) when it does not loop; Emit adds to particleCount, Clear empties it. withChildren also
// reaches child systems. Nothing plays by itself (no playOnAwake).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        /// <summary>Handle on the system's main settings (a struct whose setters write through, as in Unity).</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
        }

        /// <summary>Handle on the emission settings (writes through to the system).</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled { get => m_System.m_EmissionEnabled; set => m_System.m_EmissionEnabled = value; }
            public float rateOverTimeMultiplier { get => m_System.m_RateOverTime; set => m_System.m_RateOverTime = value; }
        }

        private bool m_Loop = true;
        private float m_Duration = 5f;
        private bool m_EmissionEnabled = true;
        private float m_RateOverTime = 10f;

        private bool m_Playing;
        private float m_PlayStartedAt;
        private int m_ParticleCount;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        /// <summary>Obsolete in Unity (main.startColor) but still present; the colour new particles start with.</summary>
        public Color startColor { get; set; } = Color.white;

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !m_Loop && Time.time - m_PlayStartedAt >= m_Duration)
                {
                    m_Playing = false;
                }
                return m_Playing;
            }
        }

        public int particleCount => m_ParticleCount;

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (!system.m_Playing)
                {
                    system.m_PlayStartedAt = Time.time;
                }
                system.m_Playing = true;
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Playing = false;
            }
        }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_ParticleCount = 0;
            }
        }

        public void Emit(int count)
        {
            m_ParticleCount += count;
        }

        /// <summary>
        /// Fast-forwards by t seconds; with restart the systems start over from time 0 with no
        /// particles, paused (as Simulate leaves them in Unity).
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (restart)
                {
                    system.m_ParticleCount = 0;
                }
                system.m_Playing = false;
            }
        }

        /// <summary>Still playing, or still holding particles (with children, any of them).</summary>
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.isPlaying || system.m_ParticleCount > 0)
                {
                    return true;
                }
            }
            return false;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
