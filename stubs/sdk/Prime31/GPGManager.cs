// Stand-in for the Prime31 Google Play Game Services plugin: its event manager, through which
// snapshot saves and loads answer. In the plugin the Android side sends each answer to this
// object, which raises its event on a later frame; here PlayGameServices hands the answers over
// through the internal methods below, and they are raised on the next frame. The manager object
// is made on the first answer and kept across scene loads; answers still pending when it is
// destroyed are dropped.
using System;
using System.Collections;
using UnityEngine;

namespace Prime31
{
    public class GPGManager : MonoBehaviour
    {
        public static event Action saveSnapshotSucceededEvent;
        public static event Action<string> saveSnapshotFailedEvent;
        public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
        public static event Action<string> loadSnapshotFailedEvent;

        private static GPGManager instance;

        internal static void SaveSnapshotSucceeded()
        {
            Later(() => saveSnapshotSucceededEvent?.Invoke());
        }

        internal static void SaveSnapshotFailed(string error)
        {
            Later(() => saveSnapshotFailedEvent?.Invoke(error));
        }

        internal static void LoadSnapshotSucceeded(GPGSnapshot snapshot)
        {
            Later(() => loadSnapshotSucceededEvent?.Invoke(snapshot));
        }

        internal static void LoadSnapshotFailed(string error)
        {
            Later(() => loadSnapshotFailedEvent?.Invoke(error));
        }

        private static void Later(Action raise)
        {
            if (instance == null)
            {
                var manager = new GameObject("GPGManager");
                DontDestroyOnLoad(manager);
                instance = manager.AddComponent<GPGManager>();
            }
            instance.StartCoroutine(NextFrame(raise));
        }

        private static IEnumerator NextFrame(Action raise)
        {
            yield return null;
            raise();
        }
    }
}
