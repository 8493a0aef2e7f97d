/*
 * Sets up one persistent component that wires platform plugins, ads, analytics and connection
 * events at startup, and holds shared static settings such as store product ids, achievement and
 * leaderboard ids and interstitial counters. Awake keeps only the first instance: later copies
 * destroy themselves, and the first survives scene loads as Instance. It then runs the Android
 * setup provider against itself, builds the AdManager, reports the current connection state
 * through the static events and initializes analytics. Two flags are stored as 0/1 ints through
 * Protection.ProtectedPlayerPrefs.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

/// <summary>
/// Awake hands the manager itself to Setup before the ad manager exists.
/// </summary>
public interface IPluginSetup
{
    void Setup(PluginManager pluginManager);
}

/// <summary>
/// Pairs a request call and a show call for interstitials, rewarded videos and open ads, each
/// returning a bool.
/// </summary>
public interface IAds
{
    bool RequestInterstitialAd();
    bool ShowInterstitialAd();
    bool RequestRewardBasedVideo();
    bool ShowRewardBasedVideo();
    bool RequestOpenAd();
    bool ShowOpenAd();
}


public class PluginManager : MonoBehaviour {

    /// <summary>
    /// Maps each eIAP value to its store product id; the indexer throws for a value missing here.
    /// </summary>
    public static Dictionary<eIAP, string> IAP_Ids = new Dictionary<eIAP, string>()
    {
        {eIAP.infiniteContinue, "giu_dash_infinitecontinue"},
        {eIAP.coinPackLite, "giu_dash_coinpacklite"},
        {eIAP.coinPackMedium, "giu_dash_coinpackmedium"},
        {eIAP.coinAndTokePack, "giu_dash_coinandtokenpack"},
        {eIAP.infiniteLiquid, "giu_dash_infiniteliquid"},
        {eIAP.tokenPackLite, "giu_dash_tokenpacklite"},
        {eIAP.tokenPackMedium, "giu_dash_tokenpackmedium"},
        {eIAP.recipeBook, "giu_dash_recipebook"},
        {eIAP.unlockGates, "giu_dash_gates"},
        {eIAP.noAds, "giu_dash_noads"},
    };

    public static Dictionary<string, string> Ad_Ids = new Dictionary<string, string>()
    {
    };

    public static Action OnConnectionOpened;
    public static Action OnConnectionClosed;

    public static SocialManager social;
    public static CloudSave cloudSave;

    private Microtransactions microtransactions;

    public Microtransactions Microtransactions
    {
        get { return microtransactions; }
        set { microtransactions = value; }
    }

    /// <summary>
    /// Reads true while the stored int is 0 or absent, and false for any nonzero value.
    /// </summary>
    public static bool firstStart
    {
        get
        {
            if (Protection.ProtectedPlayerPrefs.GetInt("firstStart", 0) != 0)
                return false;
            return true;
        }
        set
        {
            Protection.ProtectedPlayerPrefs.SetInt("firstStart", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Reads false until a nonzero value is stored, since the default is 0.
    /// </summary>
    public static bool UsesSocial
    {
        get
        {
            if (Protection.ProtectedPlayerPrefs.GetInt("UsesSocial", 0) != 0)
                return true;
            return false;
        }
        set
        {
            Protection.ProtectedPlayerPrefs.SetInt("UsesSocial", value ? 1 : 0);
        }
    }


    public static AdManager ads;
    public System.Action unlockedAllLevels;
    public System.Action freeCandyReward;

    public static bool restore = false;
    public static bool videoShow = false;

    public static PluginManager Instance = null;
    public static int interstitialCounter = 0;
    public static int interstitialCounterFromPause = 0;
    public static int interstitialRate = 3;

    public static bool interstitialShouldOpen = true;

    public static float waitTimeForAds = 2f;

    /// <summary>
    /// 60*60*24 evaluates to 86400.
    /// </summary>
    public static float cloverTime = 60*60*24;
    public static bool invincible = false;
    public static bool wait = true;

    public static string ANDROID_PublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY"; // FOR googlepay

    public static string[] Achievements = new string[]
    {
       // Replace the strings with your Google Play achievment ids
        "YOUR_ACHIEVEMENT_ID",
    };
    public static string[] Leaderboards = new string[]
    {
    // Replace the strings with your Google Play leaderboard ids
        "YOUR_LEADERBOARD_ID",
    };

    public bool ForceCheckConnection;
	/// <summary>
	/// Captured once in Awake; OnConnection reads it to choose which event fires.
	/// </summary>
	UnityEngine.NetworkReachability lastReachability;

    void Awake()
    {
        Logger.Log("PluginManager: init begin");
        
        // Returning before DontDestroyOnLoad and the Instance assignment keeps the first instance
        // as the live one.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        
        DontDestroyOnLoad(gameObject);

        Instance = this;
        
        // Setup runs before the ad adapters are built, so it can work on the manager first.
        IPluginSetup provider = new PluginSetupAndroid();
        provider.Setup(this);

        // Only one network key is registered, and it maps to the open-ad adapter.
        Dictionary<eAdNetwork, IADAdapter> adapters = new Dictionary<eAdNetwork, IADAdapter>
        {
            {eAdNetwork.SuperSonic, new AdAdapterOpenAd()}
        };

        ads = new AdManager(adapters);

        lastReachability = Application.internetReachability;
        // Fires only for handlers already attached to the static events; with none, the
        // null-conditional calls do nothing.
        OnConnection();

        AnalyticsManager.Initialize();

    }

    void Start()
    {
        // Start runs after Awake, so the true default set in the field initializer is reset to
        // false once Start runs.
        interstitialShouldOpen = false;
    }

    /// <summary>
    /// The input is fixed to "en", so the chain always takes the en branch. For other inputs,
    /// "zh-TW" would become "zh-CHT", while a bare "zh" falls to "zh-CHS". The result stays in a
    /// local variable.
    /// </summary>
    void SetLanguage()
    {
        var language = "en";
        if (language.Contains("zh"))
        {
            if (language.Contains("zh-HK") || language.Contains("zh-TW") || language.Contains("zh-MO"))
            {
                language = "zh-CHT";
            }
            else if (language.Contains("zh-CN"))
            {
                language = "zh-CHS";
            }
            else
            {
                language = "zh-CHS";
            }
        }
        else if (language.Contains("en"))
        {
            language = "en";
        }
        else if (language.Contains("de"))
        {
            language = "de";
        }
        else if (language.Contains("fr"))
        {
            language = "fr";
        }
        else if (language.Contains("ja"))
        {
            language = "ja";
        }
        else if (language.Contains("es"))
        {
            language = "es";
        }
        else if (language.Contains("pt"))
        {
            language = "pt";
        }
        else if (language.Contains("ru"))
        {
            language = "ru";
        }
        else if (language.Contains("hu"))
        {
            language = "hu";
        }
        else
        {
            language = "en";
        }
    }

    void GoogleIABManager_queryInventoryFailedEvent(string obj)
    {
        Logger.Log("Figyelni: fail");
    }
    void OnConnection()
	{
		// Any reachability other than NotReachable, whether carrier data or local network, counts
		// as opened.
		if (lastReachability !=  UnityEngine.NetworkReachability.NotReachable)
		{
			OnConnectionOpened?.Invoke();
		}
		else
		{
			OnConnectionClosed?.Invoke();
		}
    }

    private void OnDestroy()
    {
        // Also runs for duplicates destroyed in Awake, stopping coroutines started on this
        // behaviour.
        StopAllCoroutines();
    }
}
