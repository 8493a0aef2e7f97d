using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Game analytics. There is no analytics service here: the Test adapter writes each event, with
/// its parameters, to the game's log.
/// </summary>
public static class AnalyticsManager
{
    /// <summary>
    /// PlayerPrefs key prefix that marks an event LogEventOnce has sent on this install.
    /// </summary>
    private const string SentOncePrefix = "analytics_once_";

    /// <summary>
    /// The adapter in use. Facebook would need its SDK, which this build does not have.
    /// </summary>
    private const eAnalytics adapter = eAnalytics.Test;
    private static bool initialized = false;

    /// <summary>
    /// Called by the splash screen and by PluginManager; only the first call does anything.
    /// </summary>
    public static void Initialize()
    {
        if (initialized)
        {
            return;
        }

        initialized = true;
        Logger.Log("Analytics: initialized, adapter " + adapter);
    }

    public static void LogEvent(string eventName)
    {
        LogEvent(eventName, null);
    }

    public static void LogEvent(string eventName, string param, int value)
    {
        LogEvent(eventName, new Dictionary<string, object> { { param, value } });
    }

    /// <summary>
    /// parameters may be null.
    /// </summary>
    public static void LogEvent(string eventName, Dictionary<string, object> parameters)
    {
        StringBuilder line = new StringBuilder("Analytics[").Append(adapter).Append("]: ").Append(eventName);
        if (parameters != null && parameters.Count > 0)
        {
            line.Append(" {");
            bool first = true;
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                if (!first)
                {
                    line.Append(", ");
                }

                first = false;
                line.Append(parameter.Key).Append('=').Append(System.Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
            }

            line.Append('}');
        }

        Logger.Log(line.ToString());
    }

    /// <summary>
    /// Sends the event only the first time it is asked for on this install; the sent names are
    /// kept in PlayerPrefs.
    /// </summary>
    public static void LogEventOnce(string eventName, Dictionary<string, object> parameters)
    {
        string key = SentOncePrefix + eventName;
        if (PlayerPrefs.GetInt(key, 0) != 0)
        {
            return;
        }

        LogEvent(eventName, parameters);
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
    }
}
