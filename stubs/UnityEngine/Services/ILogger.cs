// Stand-in for the Unity engine: UnityEngine.ILogger (the logger behind Debug).
using System;

namespace UnityEngine
{
    public interface ILogger
    {
        /// <summary>When false, Debug's messages are dropped.</summary>
        bool logEnabled { get; set; }

        void Log(LogType logType, object message);

        void LogException(Exception exception, Object context);
    }
}
