using UnityEngine;

/// <summary>
/// The game's log. It is a project class so that <c>Logger.Log</c> means this static method and
/// not Unity's instance-only UnityEngine.Logger.
/// </summary>
public static class Logger
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }
}
