// Stand-in for the Unity engine: UnityEngine.ParticleSystem (plain data; no particles move). A system
// on an active object plays from Play() until Stop() (systems loop, as Unity's default); Emit adds
// particles, Clear removes them. withChildren also reaches child systems. Nothing plays by itself
// (no playOnAwake).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        /// <summary>Handle on the emission settings (writes through to the system, as in Unity).</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float rateOverTimeMultiplier { get => m_System.m_RateOverTime; set => m_System.m_RateOverTime = value; }
        }

        private float m_RateOverTime = 10f;

        private bool m_Playing;
        private int m_ParticleCount;

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>Obsolete in Unity (main.startColor) but still present; the colour new particles start with.</summary>
        public Color startColor { get; set; } = Color.white;

        public bool isPlaying => m_Playing;

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.gameObject.activeInHierarchy)
                {
                    system.m_Playing = true;
                }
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
