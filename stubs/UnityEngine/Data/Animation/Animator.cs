// Stand-in for the Unity engine: UnityEngine.Animator (no clips or controller here).
// Parameters live in dictionaries keyed by StringToHash; Play records the state per layer.
// Without clips every state is an empty state, which Unity runs for one second (length 1).
// Clip events: the host gives a state or a bool parameter events (time, call); playing the state,
// or the parameter turning true, runs them as the clip would, each once its time has passed in the
// animator's (scaled) time, while the animator stays active and enabled; Unity rewinds an animator
// whose object is deactivated, so its pending events are dropped then.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, int> m_Integers = new Dictionary<int, int>();
        private readonly Dictionary<int, int> m_StatePerLayer = new Dictionary<int, int>();
        private readonly Dictionary<int, List<ClipEvent>> m_Events = new Dictionary<int, List<ClipEvent>>();
        private List<ClipEvent> m_Playing;
        private float m_Time;

        /// <summary>Animators whose clip has events still to run.</summary>
        private static readonly List<Animator> s_Running = new List<Animator>();

        /// <summary>A class (not a tuple) so that Instantiate points the call at the clone.</summary>
        private class ClipEvent
        {
            public float time;
            public Action call;
        }

        /// <summary>A stable 32-bit id for a state or parameter name (FNV-1a of its UTF-16 code units).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        public void Play(string stateName)
        {
            Play(StringToHash(stateName), -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>Layer -1 means the first layer.</summary>
        private void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_StatePerLayer[layer < 0 ? 0 : layer] = stateNameHash;
            StartEvents(stateNameHash, normalizedTime);
        }

        internal void AddEvent(string stateOrParameter, float time, Action call)
        {
            int id = StringToHash(stateOrParameter);
            if (!m_Events.TryGetValue(id, out List<ClipEvent> events))
            {
                m_Events[id] = events = new List<ClipEvent>();
            }
            events.Add(new ClipEvent { time = time, call = call });
            events.Sort((a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>The clip of the state or parameter starts; a normalized time (the last event's
        /// time being its end) skips the events before it.</summary>
        private void StartEvents(int id, float normalizedTime)
        {
            if (!m_Events.TryGetValue(id, out List<ClipEvent> events))
            {
                return;
            }
            m_Time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * events[events.Count - 1].time;
            m_Playing = events.FindAll(e => e.time >= m_Time);
            if (!s_Running.Contains(this))
            {
                s_Running.Add(this);
            }
        }

        /// <summary>Each frame, after Update: runs the events whose time has come.</summary>
        internal static void Advance()
        {
            foreach (Animator animator in s_Running.ToArray())
            {
                if (!animator.isActiveAndEnabled)
                {
                    s_Running.Remove(animator);
                    continue;
                }
                animator.m_Time += Time.deltaTime;
                while (animator.isActiveAndEnabled && animator.m_Playing.Count > 0 && animator.m_Playing[0].time <= animator.m_Time)
                {
                    Action call = animator.m_Playing[0].call;
                    animator.m_Playing.RemoveAt(0);
                    try
                    {
                        call();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                if (animator.m_Playing.Count == 0)
                {
                    s_Running.Remove(animator);
                }
            }
        }

        /// <summary>Every state here is an empty one: one second long.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(1f);
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            bool was;
            m_Bools.TryGetValue(id, out was);
            m_Bools[id] = value;
            if (value && !was)
            {
                StartEvents(id, float.NegativeInfinity);
            }
        }

        public bool GetBool(string name)
        {
            bool value;
            return m_Bools.TryGetValue(StringToHash(name), out value) && value;
        }

        /// <summary>A trigger is a bool parameter that stays set until reset.</summary>
        public void SetTrigger(string name)
        {
            SetBool(StringToHash(name), true);
        }

        public void SetInteger(string name, int value)
        {
            m_Integers[StringToHash(name)] = value;
        }
    }
}
