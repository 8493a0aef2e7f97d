// Stand-in for the Unity engine: UnityEngine.AnimatorStateInfo (the state an Animator reports).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int m_ShortNameHash;
        private readonly float m_Length;

        internal AnimatorStateInfo(int shortNameHash, float length)
        {
            m_ShortNameHash = shortNameHash;
            m_Length = length;
        }

        /// <summary>Duration of the state in seconds.</summary>
        public float length => m_Length;
        public int shortNameHash => m_ShortNameHash;

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == m_ShortNameHash;
        }
    }
}
