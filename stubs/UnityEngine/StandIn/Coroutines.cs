// Stand-in for the Unity engine, internal: the coroutine scheduler behind
// MonoBehaviour.StartCoroutine. A routine runs at once up to its first yield, then resumes:
// after Update on a later frame for null (or any other value), when the scaled game time has
// reached the end of a WaitForSeconds, when an AsyncOperation is done or a yielded Coroutine has
// finished; after LateUpdate of the same frame for WaitForEndOfFrame. Routines stop when their
// MonoBehaviour's GameObject is deactivated or destroyed; an exception ends the routine and is
// logged. Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("StartCoroutine: routine is null");
            }
            if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            running.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void Stop(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.done = true;
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in running)
            {
                if (c.owner == (object)owner && c.routine == routine)
                {
                    c.done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running)
            {
                if (c.owner == (object)owner)
                {
                    c.done = true;
                }
            }
        }

        /// <summary>Resumes the routines whose wait is over: the ones waiting for the end of the
        /// frame if <paramref name="endOfFrame"/>, else all others.</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || (c.waitingFor is WaitForEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                if (!endOfFrame && (c.yieldFrame >= Engine.FrameCount || !WaitIsOver(c)))
                {
                    continue;
                }
                Advance(c);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Clear() => running.Clear();

        private static bool WaitIsOver(Coroutine c)
        {
            switch (c.waitingFor)
            {
                case WaitForSeconds _:
                    return Time.time >= c.wakeTime;
                case AsyncOperation operation:
                    return operation.isDone;
                case Coroutine other:
                    return other.done;
                default:
                    return true;
            }
        }

        private static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
                return;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            c.waitingFor = c.routine.Current;
            c.yieldFrame = Engine.FrameCount;
            if (c.waitingFor is WaitForSeconds wait)
            {
                c.wakeTime = Time.time + wait.seconds;
            }
        }
    }
}
