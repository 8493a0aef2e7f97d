// Stand-in for the Unity engine: UnityEngine.Debug (log messages go to stdout through unityLogger).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static ILogger unityLogger { get; } = new StdoutLogger();

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);

        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);

        public static void LogException(Exception exception) => unityLogger.LogException(exception, null);
    }
}
