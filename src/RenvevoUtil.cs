/*
 * Builds event dictionaries for gameplay actions and forwards them to analytics. The LogEvent
 * methods report to AnalyticsManager, and some of them also call a TEA method. Every TEA method
 * ends in TEALogEvent, which tags the data and passes it to RenvevoAndroidAnalytics. A single
 * lazily created instance also holds a handle to a native Android helper, which is initialised
 * with the current Unity activity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Sends game events to AnalyticsManager, and through the TEA methods to RenvevoAndroidAnalytics.
/// </summary>
public class RenvevoUtil
{
    private static RenvevoUtil instance;
    AndroidJavaObject activity;
    public AndroidJavaObject androidRenvevoUtil;
    /// <summary>
    /// Creates the shared instance and runs Init on the first call only; later calls return the
    /// same object, so Init's Android lookups happen once through this path.
    /// </summary>
    public static RenvevoUtil GetInstance()
    {
        if (instance == null)
        {
            instance = new RenvevoUtil();
            instance.Init();
        }
        return instance;
    }

    /// <summary>
    /// Requires the Android Java runtime. The activity is looked up only if it is not already
    /// cached, but the native helper is fetched again and re-initialised with that activity on
    /// every call.
    /// </summary>
    public void Init()
    {
        if (activity == null)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            this.activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
       
        AndroidJavaClass cls = new AndroidJavaClass("com.bytedance.android.RenvevoAndroidUtil");
        androidRenvevoUtil = cls.CallStatic<AndroidJavaObject>("getNativeRenvevoUtil", new object[] { });
        this.androidRenvevoUtil.Call("Init", activity);
    }

    public void LogEventUseCoin(string _type, int _amount, bool _result)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("type", _type);
        data.Add("using", _amount);
        data.Add("result", _result);
        AnalyticsManager.LogEvent("useCoin", data);

        // The TEA report carries the coin count held by the profile when this runs, so the balance
        // sent depends on whether the caller has already applied the spend.
        TEAUseCoins("金币", _type,_amount, Profile.Instance.GetPlayerData().coin);
    }
    public void LogEventUseReviveTokken( int _amount, bool _result)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("using", 1);
        data.Add("result", _result);
        AnalyticsManager.LogEvent("useReviveTokken", data);
        // TEA receives _amount and the profile's current revive token count, under a fixed type
        // and method.
        TEAUseCoins("复活代币", "复活", _amount, Profile.Instance.GetPlayerData().reviveToken);
    }
    public void LogEventViewAds(string _type, bool _result,string _for)
    {
        Logger.Log($"====>>ViewAds For:{_for}");
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("type", _type);
        data.Add("result", _result);
        data.Add("for", _for);

        // Only successful views reach TEA, as gt_ad_show; AnalyticsManager receives every attempt
        // together with its result.
        if (_result) {
            TEAAdAction("gt_ad_show", _type, _for);
        }
        AnalyticsManager.LogEvent("viewVideoAds", data);
    }
    public void LogEventGetStars(string _levelName,string _levelNum, int _stars)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("level", _levelNum);
        data.Add("levelName", _levelName);
        data.Add("stars", _stars);
        AnalyticsManager.LogEvent("getStars", data);
    }
    public void LogEventNewOwnLevel(int _amount)
    {
        Logger.Log($"====>>NewOwnLevel:{_amount}");
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("amount", _amount);
        AnalyticsManager.LogEvent("createNewOwnLevel", data);
    }
    public void LogEventUnlockCharacter(string _name)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("name", _name);
        AnalyticsManager.LogEvent("unlockCharacter", data);
    }

    public DateTime levelStartTime;

    /// <summary>
    /// TEAGetCoins and TEAUseCoins build the same four fields and differ only in event name.
    /// </summary>
    public void TEAGetCoins(string _type, string _method, int _num, int _leftNum)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("coin_type", _type);
        data.Add("method", _method);
        data.Add("coin_num", _num);
        data.Add("coin_left", _leftNum);
        TEALogEvent("gt_get_coins", data);
    }
    public void TEAUseCoins(string _type, string _method, int _num, int _leftNum)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("coin_type", _type);
        data.Add("method", _method);
        data.Add("coin_num", _num);
        data.Add("coin_left", _leftNum);
        TEALogEvent("gt_use_coins", data);
    }

    public void TEAShareClick()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("share_type", "截图");
        // share_media is always sent as an empty string.
        data.Add("share_media", "");
        TEALogEvent("gt_share_click", data);
    }

    public void TEAShareResult(bool _result)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("share_type", "截图");
        data.Add("share_media", "");
        // The result is sent as a text label instead of the bool.
        data.Add("result", _result?"成功":"失败");
        TEALogEvent("gt_share_result", data);
    }

    public void TEALevelStart(bool _isOnline, string _levelID)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("ectype_type", _isOnline ? "线上关卡" : "普通关卡");
        data.Add("ectype_id", _levelID);
        TEALogEvent("gt_start_play", data);
    }
    /// <summary>
    /// _action becomes the event name itself, so the caller chooses the TEA event; the ad type and
    /// reason id are fixed.
    /// </summary>
    public void TEAAdAction(string _action,string _pos,string _for)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("ad_type", "激励视频");
        data.Add("ad_position", _pos);
        data.Add("ad_reason", _for);
        data.Add("ad_reasonid", 1);
        TEALogEvent(_action, data);
    }

    public void TEATutorialAction(int _index,string _name)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("guide_id", _index);
        data.Add("guide_name", _name);
        TEALogEvent("gt_guide", data);
    }

    public void TEACreateBlob(string _name,bool _try)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("item_type", "角色");
        data.Add("item_name", _name);
        data.Add("method", _try ? "试用" : "正常解锁");
        data.Add("item_num", 1);
        TEALogEvent("gt_get_item", data);
    }

    public void TEAModuleConversion(int _id, string _name)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("module_id", _id);
        data.Add("module_name", _name);
        TEALogEvent("gt_module_conversion", data);
    }

    /// <summary>
    /// Null or empty data is replaced by a fresh dictionary. Otherwise the caller's dictionary is
    /// changed in place by adding lev = 1, so Dictionary.Add throws ArgumentException if it already
    /// has a lev key. For example, passing the same dictionary twice fails on the second call.
    /// </summary>
    public void TEALogEvent(string _eventName, Dictionary<string,object> _data = null)
    {
        if (_data == null || _data.Count <= 0) {
            _data = new Dictionary<string, object>();
        }
        _data.Add("lev", 1);
        RenvevoAndroidAnalytics.TEALogEvent(_eventName, _data);
    }

}
