/*
 * Forwards analytics events to two native iOS functions linked into the player, and does nothing
 * on any other platform. Each overload strips hyphens from the event name. It then packs the name,
 * the timed flag and any extra parameters into a string dictionary, serializes it to JSON and
 * passes the name and the JSON to both native calls. The shorter overloads delegate with isTimed
 * false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class DuokuiOSAnalytics
{
    
    [DllImport("__Internal")]
    private static extern void sendMTAEvent(string name, string value);
    [DllImport("__Internal")]
    private static extern void sendAppLogEvent(string name, string value);

	
	static DuokuiOSAnalytics ()
	{
	}

    public static void logEvent(string eventName)
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer)
            return;
        
        logEvent(eventName, false);
    }

    public static void logEvent(string eventName, bool isTimed)
	{
        if (Application.platform != RuntimePlatform.IPhonePlayer)
            return;

        // Hyphens are removed before packing, so "level-up" is sent as "levelup". A null name
        // throws here.
        eventName = eventName.Replace("-", "");
        
        Dictionary<string,string> dic = new Dictionary<string, string>();
        dic.Add("eventName", eventName);
        // bool.ToString yields "True" or "False", so an untimed "levelup" becomes
        // {"eventName":"levelup","isTimed":"False"}.
        dic.Add("isTimed", isTimed.ToString());

        string dicjsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(dic);

        UnityEngine.Debug.LogError("====>>LogEvent 0:" + eventName + "," + isTimed.ToString() + "," + dicjsonStr);
        sendMTAEvent(eventName, dicjsonStr);
        sendAppLogEvent(eventName, dicjsonStr);
       
    }


    public static void logEvent(string eventName, Dictionary<string, string> parameters)
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer)
            return;
        
        logEvent (eventName, parameters, false);
    }
    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer)
            return;

        
        if (parameters == null)
        {
            UnityEngine.Debug.LogError("attempting to call logEvent with null parameters");
            return;
        }
        eventName = eventName.Replace("-", "");

        
        Dictionary<string,string> dic = new Dictionary<string, string>();
        dic.Add("eventName", eventName);
        dic.Add("isTimed", isTimed.ToString());

        // Dictionary.Add throws if the caller's parameters contain the key eventName or isTimed,
        // because both are already present.
        foreach (KeyValuePair<string, string> kvp in parameters)
            dic.Add(kvp.Key, kvp.Value);

        string dicjsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(dic);

        UnityEngine.Debug.LogError("====>>LogEvent 1:" + eventName + "," + isTimed.ToString() + "," + dicjsonStr);
        
        // With parameters, the MTA function is called twice, once as group_levelup and once as
        // levelup, before the app log call.
        sendMTAEvent("group_" + eventName, dicjsonStr);
        sendMTAEvent(eventName, dicjsonStr);
        sendAppLogEvent(eventName, dicjsonStr);
        
          
    }


    

}
