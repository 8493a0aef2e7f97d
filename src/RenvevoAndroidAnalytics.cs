/*
 * Sends analytics events to a Java helper object on Android, and returns at once on any other
 * platform. The string overloads strip hyphens from the event name and fill a Java HashMap with
 * the name, the timed flag and any parameters. They then pass that map to one app-log call and two
 * MTA calls, the second under a group_ prefix. TEALogEvent instead serializes an object dictionary
 * to JSON and hands that string to a separate app-log entry point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;


public class RenvevoAndroidAnalytics
{
    /// <summary>
    /// Holds the HashMap built by the latest string logEvent call. Each such call disposes the
    /// previous map before creating its own.
    /// </summary>
    static AndroidJavaObject _data;
	
	/// <summary>
	/// The platform check is followed by no further work, so nothing is set up here.
	/// </summary>
	static RenvevoAndroidAnalytics ()
	{
        if (Application.platform != RuntimePlatform.Android)
            return;
	}

    public static void logEvent(string eventName)
    {
        // There is no platform check here; the two-argument overload performs it.
        logEvent(eventName, false);
    }

    public static void logEvent(string eventName, bool isTimed)
	{
        if (Application.platform != RuntimePlatform.Android)
            return;
		
        eventName = eventName.Replace("-", "");
        
        // A new HashMap is built per call and kept in the shared static field until the next call,
        // which releases it.
        if (_data != null)
            _data.Dispose();
        _data = new AndroidJavaObject("java.util.HashMap");
        _data.Call<string>("put", "eventName", eventName);
        // isTimed is stored as "True" or "False". put returns the key's previous value, which is
        // discarded.
        _data.Call<string>("put", "isTimed", isTimed.ToString());

        Debug.Log("====>>LogEvent 0:" + eventName + "," + isTimed.ToString());
		RenvevoUtil.GetInstance().androidRenvevoUtil.Call("SendAppLogEvent", eventName, _data);
        RenvevoUtil.GetInstance().androidRenvevoUtil.Call("SendMTAEvent", eventName, _data);
        RenvevoUtil.GetInstance().androidRenvevoUtil.Call("SendMTAEvent", "group_" + eventName, _data);
    }


    public static void logEvent(string eventName, Dictionary<string, string> parameters)
    {
        logEvent(eventName, parameters, false);
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        if (Application.platform != RuntimePlatform.Android)
            return;
            
        if (parameters == null)
        {
            Debug.LogError("attempting to call logEvent with null parameters");
            return;
        }
        eventName = eventName.Replace("-", "");
        if (_data != null)
            _data.Dispose();
        _data = new AndroidJavaObject("java.util.HashMap");
        _data.Call<string>("put", "eventName", eventName);

        _data.Call<string>("put", "isTimed", isTimed.ToString());
        
        foreach (KeyValuePair<string, string> kvp in parameters)
            _data.Call<string>("put", kvp.Key, kvp.Value);
        
        Debug.Log("====>>LogEvent 1:" + eventName + "," + isTimed.ToString());
        RenvevoUtil.GetInstance().androidRenvevoUtil.Call("SendAppLogEvent", eventName, _data); 
        RenvevoUtil.GetInstance().androidRenvevoUtil.Call("SendMTAEvent", eventName, _data);

        RenvevoUtil.GetInstance().androidRenvevoUtil.Call("SendMTAEvent", "group_" + eventName, _data);
        
    }


    public static void TEALogEvent(string eventName, Dictionary<string, object> parameters)
    {
        if (Application.platform != RuntimePlatform.Android)
            return;

        if (parameters == null)
        {
            Debug.LogError("attempting to call logEvent with null parameters");
            return;
        }
        // Values may be any objects Json.NET can serialize. Unlike the other overloads, the event
        // name keeps its hyphens.
        string dicjsonStr = JsonConvert.SerializeObject(parameters);

        Logger.Log("====>>TEALogEvent:" + eventName + " - " + dicjsonStr);
        RenvevoUtil.GetInstance().androidRenvevoUtil.Call("SendAppLogEventFromJson", eventName, dicjsonStr);
    }


}
