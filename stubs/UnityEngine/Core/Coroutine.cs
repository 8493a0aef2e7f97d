// Stand-in for the Unity engine: UnityEngine.Coroutine, a running coroutine (state kept for the
// stand-in's scheduler in UnityEngine.StandIn.Coroutines).
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        /// <summary>What the routine last yielded.</summary>
        internal object waitingFor;
        internal float wakeTime;
        internal int yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }
}
