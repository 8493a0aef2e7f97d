/*
 * Drives the online-levels panel: it lists downloaded online levels from local files, the top and
 * daily-best level lists from OnlineLevelManager, and a row of reward progress bars fed by the
 * player's daily purple-star count. Opening the panel rebuilds all three sections, and Update runs
 * a countdown each frame that clears the star count and rebuilds the bars once it reaches zero.
 * Reading a level QR code first checks the network and the Android camera permission. If
 * permission has to be requested, shareButtonPressed carries that request across the focus change,
 * so the Share Panel opens when the app regains focus. While rewardOpened is true, back
 * navigation, QR reading and the level-list rebuilds do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.UI;
using Protection;
using Newtonsoft.Json;
using System.IO;

public class OnlineCompetitionPanelController : DashGuiPanel
{
    [SerializeField]
    private Text timer = null;
    [SerializeField]
    private GuiPanelID backPanel = GuiPanelID.NONE;
    [SerializeField]
    private GameObject levelSettings = null;
    [SerializeField]
    private Button play = null;
    [SerializeField]
    private Button share = null;
    [SerializeField]
    private Button QRCodeButton = null;
    [SerializeField]
    private LootSection[] lootSections;

    [SerializeField]
    private GameObject ownLevels = null;
    [SerializeField]
    private GameObject ownLevelsPrefab = null;
    [SerializeField]
    private GameObject ownLevelsPrefabDaily = null;
    [SerializeField]
    private Transform container = null;
    [SerializeField]
    private Transform dailyContainer = null;
    [SerializeField]
    private InputField levelNameField = null;
    private string levelName = "";
    private string levelID = "";
    private QrCodeManager qrCodeManager;
    [SerializeField]
    private Sprite[] sprites = null;
    private bool shareButtonPressed = false;
    /// <summary>
    /// Set from outside this class. While true, OnBackButton, ReadLevelQr, InitMyLevels and
    /// InitTopLevelButtons return without acting.
    /// </summary>
    [HideInInspector]
    public bool rewardOpened = false;
    
    /// <summary>
    /// Assigned in Awake, so it stays null until the panel object has awoken. The last instance to
    /// awake replaces any earlier one.
    /// </summary>
    private static OnlineCompetitionPanelController instance = null;

    public static OnlineCompetitionPanelController Instance
    {
        get
        {
            return instance;
        }
    }

	private void Awake ()
    {
        instance = this;
    }

    /// <summary>
    /// Sections are filled in order, and minStar accumulates each shown section's starCount as its
    /// lower bound. Example with starCounts 3, 5, 7 and 4 stars: section 0 is shown and openable,
    /// since 4 &gt;= 3 + 0, and minStar becomes 3. Section 1 is shown because 4 &gt; 3 but is not
    /// openable, since 4 &lt; 5 + 3, and minStar becomes 8. Section 2 is hidden because 4 &gt; 8 is
    /// false.
    /// </summary>
    private void InitProgressbars()
    {
        int MaxStar = Profile.Instance.GetPlayerData().dailyPurplestar;
        int minStar = 0;
        
        for (int i = 0; i < lootSections.Length; i++)
        {
            // The first section is always shown, even with zero stars.
            if (i == 0 || MaxStar > minStar)
            {
                lootSections[i].progressbar.gameObject.SetActive(true);
                lootSections[i].progressbar.MinValue = minStar;
                lootSections[i].progressbar.MaxValue = lootSections[i].starCount;
                bool isAvailableForOpen = MaxStar >= lootSections[i].starCount + minStar;

                // Openable sections hide the numeric value, and the rest display it.
                lootSections[i].progressbar.SetDisplayType( isAvailableForOpen ? ValueDisplayType.None : ValueDisplayType.Value);
                lootSections[i].rContainer.Initialize(i);

                if (isAvailableForOpen)
                {
                    lootSections[i].rContainer.SetAvailableForOpen();
                }

                minStar += lootSections[i].starCount;

                // Every shown bar receives the full star total rather than the part inside its own
                // range.
                lootSections[i].progressbar.CurrentValue = MaxStar;
            }
            else
            {
                // Hidden sections still get their reward container initialized with their index.
                lootSections[i].progressbar.gameObject.SetActive(false);
                lootSections[i].progressbar.SetDisplayType(ValueDisplayType.None);
                lootSections[i].rContainer.Initialize(i);
            }
        }
    }

    /// <summary>
    /// Rebuilds the levels, the daily list and the bars in that order. It also clears any pending
    /// camera-permission request left from an earlier visit.
    /// </summary>
    protected internal override void OnOpened(Dictionary<object, object> messages)
    {
        
        base.OnOpened(messages);
        InitMyLevels();
        InitDailyBestButtons();
        InitProgressbars();
        shareButtonPressed = false;
        // Sends a fixed module number and label to RenvevoUtil.
        RenvevoUtil.GetInstance().TEAModuleConversion(4, "线上关卡界面");
    }
    public void OnBackButton()
    {
        if (rewardOpened == false)
        {
            GuiPanelManager.Instance.OpenPanel("Main Menu panel");
        }         
    }

    public void AddNewLevel()
    {
        levelNameField.text = "";
        play.gameObject.SetActive(false);
        share.gameObject.SetActive(false);
    }

    /// <summary>
    /// UpdateTime is treated as a tick count and reduced to whole seconds before formatting.
    /// Example: 3725 seconds gives 01:02:05. Hours are not wrapped at 24.
    /// </summary>
    void TimerUpdate()
    {
        long time = Profile.Instance.UpdateTime();
        int hours = (int)((time / TimeSpan.TicksPerSecond) / 3600);
        int minutes = (int)((time / TimeSpan.TicksPerSecond) % 3600) / 60;
        int seconds = (int)(((time / TimeSpan.TicksPerSecond) % 3600) % 60);
        timer.text =  string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
        // This branch runs on every frame while the remaining time is zero or negative, so the
        // stars stay cleared and the bars are rebuilt each frame.
        if(time <= 0)
        {
           
        Profile.Instance.GetPlayerData().dailyPurplestar = 0;
        InitProgressbars();
    }
}

    private void Update()
    {
        TimerUpdate();
    }
 

    /// <summary>
    /// Expects "name;id", as in "Castle;abc", which puts "Castle" in the field and "abc" in
    /// levelID. A string without ';' clears levelID. Play and share are then shown, reversing
    /// AddNewLevel.
    /// </summary>
    public void SelectLevel(string levelName = "")
    {
        string[] names = levelName.Split(';');
        levelNameField.text = names[0];
        if (names.Length > 1)
        {
            levelID = names[1];
        }
        else
        {
            levelID = "";
        }
        play.gameObject.SetActive(true);
        share.gameObject.SetActive(true);
    }    

   /// <summary>
   /// Runs when the app regains focus, for example after the Android permission dialog closes. The
   /// flag is cleared before the panel opens, so the Share Panel opens only once per request.
   /// </summary>
   private void OnApplicationFocus(bool focus)
   {
       if(focus)
       {
           if (shareButtonPressed && Permission.HasUserAuthorizedPermission("android.permission.CAMERA"))
           {
               shareButtonPressed = false;
               GuiPanelManager.Instance.OpenPanel("Share Panel");
           }
       }
   }

    /// <summary>
    /// The network check comes before any permission work, so no permission is requested while
    /// offline.
    /// </summary>
    public void ReadLevelQr()
    {
        if(rewardOpened)
        {
            return;
        }
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_NO_NETWORK"));
            return;
        }
        CheckForAndroid();
    }

    /// <summary>
    /// The PlayerPrefs key "FirstQRRead" defaults to 1, so the permission is requested
    /// automatically only the first time. Later attempts without permission show the denied message
    /// instead. When permission is already granted, the Share Panel opens directly.
    /// </summary>
    void CheckForAndroid()
    {
        if (PlayerPrefs.GetInt("FirstQRRead", 1) == 1 && !Permission.HasUserAuthorizedPermission("android.permission.CAMERA"))
        {
            shareButtonPressed = true;
            PlayerPrefs.SetInt("FirstQRRead", 0);
            Permission.RequestUserPermission("android.permission.CAMERA");
            return;
        }

        if (Permission.HasUserAuthorizedPermission("android.permission.CAMERA"))
        {
            GuiPanelManager.Instance.OpenPanel("Share Panel");
            return;
        }

        GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_CAMERA_DENIED"));
    }

    void CheckForIOS()
    {
    }

    IEnumerator GetPermision()
    {
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
    }

    public void SetLevelName(string name)
    {
        levelName = name;
    }

    /// <summary>
    /// Lists only .bytes files in persistentDataPath whose names contain ';' and not "AUTOSAVE",
    /// which means downloaded online levels. Files without ';' are listed by
    /// OwnLevelPanelController. Example: "Castle;abc.bytes" becomes name "Castle" and id "abc", and
    /// its stars are read from "Castle;abc_stars".
    /// </summary>
    public void InitMyLevels()
    {
        if(rewardOpened)
        {
            return;
        }
        // Clears the previous rows so that reopening the panel does not duplicate them.
        foreach (Transform child in container.transform)
        {
            Destroy(child.gameObject);
        }

        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/");
        FileInfo[] info = dir.GetFiles("*.bytes");
        if (info.Length > 0)
        {
            foreach (FileInfo f in info)
            {

                if (!f.Name.Contains("AUTOSAVE") && f.Name.Contains(";"))
                {
                    MapDataStruct loadedMap = new MapDataStruct();

                    LevelEditorItem levelItem = GameObject.Instantiate(ownLevelsPrefab, container).GetComponent<LevelEditorItem>();
                    levelItem.onlineLevel = true;
                    string[] nameAndHash = f.Name.Split(';');
                    loadedMap.name = nameAndHash[0].Replace(".bytes", "");
                    if (nameAndHash.Length > 1)
                    {
                        loadedMap._id = nameAndHash[1].Replace(".bytes", "");
                    }
                    levelItem.level = loadedMap;

                    levelItem.localLevel = true;
                    levelItem.downloadedIcon.SetActive(true);
                    levelItem.number.SetActive(false);
                    int stars = 0;
                    if (nameAndHash.Length > 1)
                    {
                        stars = ProtectedPlayerPrefs.GetInt(loadedMap.name + ";" + loadedMap._id + "_stars", 0);
                    }
                    else
                    {
                        stars = ProtectedPlayerPrefs.GetInt(loadedMap.name + "_stars", 0);
                    }
                    
                    levelItem.SetStars(stars);
                }

            }
        }
    }

    /// <summary>
    /// Fills the same container as InitMyLevels, replacing its rows. Items are numbered from 1 in
    /// list order.
    /// </summary>
    public void InitTopLevelButtons()
    {
        if(rewardOpened)
        {
            return;
        }
        foreach (Transform child in container.transform)
        {
            Destroy(child.gameObject);
        }
        int chapter = 1;
        foreach (MapDataStruct map in OnlineLevelManager.Instance.TopLevels)
        {

            LevelEditorItem levelItem = GameObject.Instantiate(ownLevelsPrefab, container).GetComponent<LevelEditorItem>();
            levelItem.levelNumber = chapter;
            chapter++;
            levelItem.level = map;
            int stars = 0;
            // Levels with an id use the "name;id_stars" key, and the others use "name_stars". This
            // matches the keys read in InitMyLevels.
            if (levelItem.level._id != "")
            {
                stars = ProtectedPlayerPrefs.GetInt(map.name + ";" + map._id + "_stars", 0);
            }
            else
            {
                stars = ProtectedPlayerPrefs.GetInt(map.name + "_stars", 0);
            }
            levelItem.SetStars(stars);
        }
    }

    /// <summary>
    /// The list position doubles as the rank sprite index. sprites must hold at least as many
    /// entries as DailyBestLevels, or the array index throws. Unlike the other builders, this one
    /// ignores rewardOpened.
    /// </summary>
    public void InitDailyBestButtons()
    {
        foreach (Transform child in dailyContainer.transform)
        {
            Destroy(child.gameObject);
        }
        int chapter = 0;
        foreach (MapDataStruct map in OnlineLevelManager.Instance.DailyBestLevels)
        {
            LevelEditorItem levelItem = GameObject.Instantiate(ownLevelsPrefabDaily, dailyContainer).GetComponent<LevelEditorItem>();
            levelItem.level = map;
            int stars = 0;
            if (levelItem.level._id != "")
            {
                stars = ProtectedPlayerPrefs.GetInt(map.name + ";" + map._id + "_stars", 0);
            }
            else
            {
                stars = ProtectedPlayerPrefs.GetInt(map.name + "_stars", 0);
            }
            levelItem.SetStars(stars);

            levelItem.rankImage.sprite = sprites[chapter];
            chapter++;
        }
    }

    
    

}
