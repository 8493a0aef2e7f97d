// Stand-in for the Unity engine: UnityEngine.ILogger (the logger behind Debug).
namespace UnityEngine
{
    public interface ILogger : ILogHandler
    {
        /// <summary>When false, Debug's messages are dropped.</summary>
        bool logEnabled { get; set; }

        void Log(LogType logType, object message);
    }
}
