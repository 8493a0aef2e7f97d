// Stand-in for the Prime31 Google Play Game Services plugin: the events through which snapshot
// saves and loads answer. In the plugin the Android side raises them; here PlayGameServices does,
// through the internal methods below.
using System;

namespace Prime31
{
    public static class GPGManager
    {
        public static event Action saveSnapshotSucceededEvent;
        public static event Action<string> saveSnapshotFailedEvent;
        public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
        public static event Action<string> loadSnapshotFailedEvent;

        internal static void SaveSnapshotSucceeded()
        {
            if (saveSnapshotSucceededEvent != null)
                saveSnapshotSucceededEvent();
        }

        internal static void SaveSnapshotFailed(string error)
        {
            if (saveSnapshotFailedEvent != null)
                saveSnapshotFailedEvent(error);
        }

        internal static void LoadSnapshotSucceeded(GPGSnapshot snapshot)
        {
            if (loadSnapshotSucceededEvent != null)
                loadSnapshotSucceededEvent(snapshot);
        }

        internal static void LoadSnapshotFailed(string error)
        {
            if (loadSnapshotFailedEvent != null)
                loadSnapshotFailedEvent(error);
        }
    }
}
