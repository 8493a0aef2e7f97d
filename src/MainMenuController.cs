/*
 * Sets up the main menu scene: it registers itself as the instance, spawns the configured prefabs,
 * loads the player profile once, fixes the frame rate and logs launch analytics. It also reads a
 * word list from a text asset, which CheckStringValid uses to reject text containing any listed
 * word.
 */
using System.Collections.Generic;
using Protection;
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    #region Singleton
    private static MainMenuController instance;
    public static MainMenuController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MainMenuController>();
            }

            return instance;
        }
    }
    #endregion

    public Transform prefabsRootTransform;
    public List<GameObject> loadPrefabs;

    string[] sensitiveWords;

    [SerializeField] TextAsset sensitiveWordsFile;

    void Awake()
    {
        // Awake sets the instance directly, so Instance falls back to a scene search only before
        // this runs.
        instance = this;
        LoadAllPrefabs();
        // Profile is loaded only once per session, on the first menu Awake, before the first-launch
        // key below is read.
        if (Profile.Instance.firstLoad)
        {
            Profile.Instance.Load();
            Profile.Instance.firstLoad = false;
        }

        // targetFrameRate takes effect only while vSyncCount is 0, which is set next.
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;
        Debug.unityLogger.logEnabled = true;

        string firstLaunchPrefsKey = "date_of_first_launch";
        if (ProtectedPlayerPrefs.HasKey(firstLaunchPrefsKey))
        {
            // The first-launch time is stored as a DateTime binary value; each later launch logs
            // the whole days since then, for example 3 for a launch 3.5 days later.
            System.DateTime dateOfFirstLaunch = System.DateTime.FromBinary(ProtectedPlayerPrefs.GetLong(firstLaunchPrefsKey, 0));
            int myDayCount = (System.DateTime.Now - dateOfFirstLaunch).Days;
            AnalyticsManager.LogEvent("launch-on-day-X", "day", myDayCount);
        }
        else
        {
            AnalyticsManager.LogEventOnce("first-launch", null);
            ProtectedPlayerPrefs.SetLong(firstLaunchPrefsKey, System.DateTime.Now.ToBinary());
        }

        RenvevoUtil.GetInstance().TEALogEvent("gt_log_in", null);
        RenvevoUtil.GetInstance().TEAModuleConversion(1, "登陆");

        // Splits the asset's text into the word list on a single separator character.
        sensitiveWords = sensitiveWordsFile.text.Split('、');
    }

    void LoadAllPrefabs()
    {
        foreach(GameObject prefab in loadPrefabs)
        {
            GameObject _go = Instantiate(prefab);
            // Each prefab is placed at the world origin with no parent.
            _go.transform.position = Vector3.zero;
        }
    }

    /// <summary>
    /// Needs Awake to have filled the word list. Empty entries appear when the text ends with or
    /// doubles the separator, and they are skipped because every string contains the empty string.
    /// Example: with the words "ab" and "", "xaby" is rejected and "xy" passes.
    /// </summary>
    public bool CheckStringValid(string _content)
    {
        foreach (string word in sensitiveWords)
        {
            if(_content.Contains(word) && !word.Equals(""))
            {
                return false;
            }
        }
        return true;
    }
}
