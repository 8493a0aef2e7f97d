// Stand-in for the Unity engine: UnityEngine.AnimatorStateInfo (the state an Animator reports).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly float m_Length;

        internal AnimatorStateInfo(float length)
        {
            m_Length = length;
        }

        /// <summary>Duration of the state in seconds.</summary>
        public float length => m_Length;
    }
}
