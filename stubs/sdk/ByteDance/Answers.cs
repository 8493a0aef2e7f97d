// Stand-in for the ByteDance.Union (Pangle) ads SDK, not part of its API: the SDK answers its
// callbacks on Unity's main thread on a later frame, never inside the caller's call. This object,
// made on first use and kept across scene loads, runs those answers as coroutines; answers still
// pending when it is destroyed are dropped.
using System.Collections;
using UnityEngine;

namespace ByteDance.Union
{
    internal class Answers : MonoBehaviour
    {
        private static Answers instance;

        internal static void Later(IEnumerator answer)
        {
            if (instance == null)
            {
                var host = new GameObject("ByteDance.Union");
                DontDestroyOnLoad(host);
                instance = host.AddComponent<Answers>();
            }
            instance.StartCoroutine(answer);
        }
    }
}
