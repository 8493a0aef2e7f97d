// Stand-in for the Unity engine: UnityEngine.Application (player state). The player here is a
// desktop one, so the game's Android/iOS branches do not run. persistentDataPath comes from the
// env var GAME_DATA_DIR, else ~/.unity-standin/persistent; the folder is created when missing.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string persistentPath;

        public static string persistentDataPath
        {
            get
            {
                string path = persistentPath;
                if (path == null)
                {
                    path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(path))
                    {
                        string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                        path = Path.Combine(home, ".unity-standin", "persistent");
                    }
                    path = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
                    Directory.CreateDirectory(path);
                    persistentPath = path;
                }
                return path;
            }
        }

        /// <summary>The program's own folder (where the game's data files are copied).</summary>
        public static string dataPath => Path.GetFullPath(AppContext.BaseDirectory).TrimEnd(Path.DirectorySeparatorChar);

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static SystemLanguage systemLanguage => SystemLanguage.English;

        /// <summary>This player runs on a machine with a local network.</summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static bool isPlaying => true;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Ends the player the way the host does on quit (OnApplicationQuit, prefs saved).</summary>
        public static void Quit()
        {
            StandIn.Host.ApplicationQuit();
        }

        /// <summary>Every permission is granted at once: the returned operation is already done.</summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        /// <summary>Host hook: persistentDataPath reads GAME_DATA_DIR again on next use.</summary>
        internal static void ResetPersistentDataPath()
        {
            persistentPath = null;
        }
    }
}
