// Stand-in for the Unity engine: UnityEngine.Animator (plain data: no clips or controller here).
// Parameters live in dictionaries keyed by StringToHash; Play records the state per layer.
// Without clips every state is an empty state, which Unity runs for one second (length 1).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, int> m_Integers = new Dictionary<int, int>();
        private readonly Dictionary<int, int> m_StatePerLayer = new Dictionary<int, int>();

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
            m_Bools[id] = value;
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
