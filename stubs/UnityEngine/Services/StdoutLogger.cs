// Stand-in for the Unity engine: the default logger behind Debug.unityLogger; writes each
// message as one line to stdout (warnings, errors and exceptions with a prefix).
using System;

namespace UnityEngine
{
    internal sealed class StdoutLogger : ILogger
    {
        public bool logEnabled { get; set; } = true;

        public void Log(LogType logType, object message)
        {
            if (!logEnabled)
            {
                return;
            }
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(Prefix(logType) + text);
        }

        public void LogException(Exception exception, Object context)
        {
            if (logEnabled)
            {
                Console.WriteLine(Prefix(LogType.Exception) + exception);
            }
        }

        private static string Prefix(LogType logType)
        {
            switch (logType)
            {
                case LogType.Warning: return "Warning: ";
                case LogType.Error: return "Error: ";
                case LogType.Exception: return "Exception: ";
                default: return "";
            }
        }
    }
}
