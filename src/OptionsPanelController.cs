/*
 * Builds the options panel. Opening it loads the player's music, sound, god-mode, auto-sync and
 * notification flags into toggles and subscribes handlers. Those handlers write each change back
 * to Profile's PlayerData. Closing removes the same handlers, so reopening never subscribes twice.
 * Further buttons cycle and save the language, restore purchases, wipe the saved profile and
 * reload the splash scene, and apply debug grants such as coins, DNA, stars or unlocking every
 * level.
 */
using System.Collections;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Protection;

public class OptionsPanelController : DashGuiPanel
{
    public ToggleButton musicToggle;
    public ToggleButton soundToggle;
    public ToggleButton godmodeToggle;
    public ToggleButton graphicsToggle;
    public ToggleButton autoSyncToggle;
    public ToggleButton socialToggle;
    public ToggleButton notificationToggle;
    public Text languageText;
    private int currentLanguageIndex;
    public ScrollRect buttonsScroll;
    public Slider buttonsSlider;
    
    private Profile profile;
    private LocalizationManager localization;
    //
    // Methods
    //
    private void Awake()
    {
        // Cached once and used by all handlers, so these singletons must exist before this panel
        // awakes.
        profile = Profile.Instance;
        localization = LocalizationManager.Instance;
      
        // Applies the stored audio settings as soon as the panel loads, before it is ever opened.
        profile.SetSound();

        if(Application.platform == RuntimePlatform.Android)
        {
            autoSyncToggle.gameObject.SetActive(false);
        }
    }



    void Update()
    {
        // Keeps the slider in step with the scroll view every frame. 1 means the top and 0 the
        // bottom.
        buttonsSlider.value = buttonsScroll.verticalNormalizedPosition;
    }

    protected internal override void OnOpened(System.Collections.Generic.Dictionary<object, object> messages)
    {
        
        base.OnOpened(messages);
        // Resets the scroll to the top on each open.
        buttonsScroll.verticalNormalizedPosition = 1;
        // Add onToggle handlers
        musicToggle.onToggle += this.OnMusicToggle;
        // Each += here is paired with a -= in OnWillClosed. Without that pairing, every reopen
        // would add another subscription and a toggle would run its handler several times.
        soundToggle.onToggle += this.OnSoundToggle;
        godmodeToggle.onToggle += this.OnGodmodeToggle;
        autoSyncToggle.onToggle += this.OnAutoSyncToggle;
        notificationToggle.onToggle += this.OnNotificationToggle;

        // Initialize widgets
        this.Initialize();
    }



    /// <summary>
    /// Removes exactly the handlers added in OnOpened.
    /// </summary>
    protected internal override void OnWillClosed(string id)
    {
        base.OnWillClosed(id);


        // Remove onToggle handlers
        this.musicToggle.onToggle -= this.OnMusicToggle;
        this.soundToggle.onToggle -= this.OnSoundToggle;
        this.godmodeToggle.onToggle -= this.OnGodmodeToggle;
        this.autoSyncToggle.onToggle -= this.OnAutoSyncToggle;
        this.notificationToggle.onToggle -= this.OnNotificationToggle;
    }

    /// <summary>
    /// Converts each boolean into the toggle's 1/0 state.
    /// </summary>
    private void Initialize()
    {
        this.musicToggle.Initialize(this.profile.GetPlayerData().musicEnabled ? 1 : 0);
        this.soundToggle.Initialize(this.profile.GetPlayerData().soundEnabled ? 1 : 0);

        this.godmodeToggle.Initialize(this.profile.GetPlayerData().godMode ? 1 : 0);
        this.autoSyncToggle.Initialize(this.profile.GetPlayerData().autoSyncEnabled ? 1 : 0);
        this.notificationToggle.Initialize(this.profile.GetPlayerData().wantNotification ? 1 : 0);

        // A saved "languageID" wins. Otherwise the index of the device's system language is used.
        currentLanguageIndex = PlayerPrefs.GetInt("languageID", localization.GetLanguageIndex(Application.systemLanguage));
        ChangeLanguage(currentLanguageIndex);

        autoSyncToggle.SetInteractable(true);
    }

    /// <summary>
    /// Polls once per frame until the social plugin reports a login, so by the time the toggle is
    /// set it is always 1.
    /// </summary>
    private IEnumerator CheckButtons()
    {
        // Wait until logged in
        while (!PluginManager.social.IsLoggedIn())
        {
            yield return null;
        }
        
        socialToggle.Initialize(PluginManager.social.IsLoggedIn() ? 1 : 0);        
    }

    /// <summary>
    /// Sets the global AudioListener volume directly, which mutes or unmutes all audio without
    /// changing musicEnabled.
    /// </summary>
    public void OnMusicAndSoundToggle(int state)
    {
        if (state == 0)
        {
            profile.GetPlayerData().soundEnabled = false;
            AudioListener.volume = 0f;
        }
        else
        {
            profile.GetPlayerData().soundEnabled = true;
            AudioListener.volume = 1f;
        }

    }

    /// <summary>
    /// SetSound applies the new flag right away.
    /// </summary>
    public void OnMusicToggle(int state)
    {
        if (state == 0)
        {
            profile.GetPlayerData().musicEnabled = false;
        }
        else
        {
            profile.GetPlayerData().musicEnabled = true;

        }
        profile.SetSound();
    }

    public void OnSoundToggle(int state)
    {

        if (state == 0)
        {
            profile.GetPlayerData().soundEnabled = false;

        }
        else
        {
            profile.GetPlayerData().soundEnabled = true;

        }
        profile.SetSound();

    }

    public void OnGodmodeToggle(int state)
    {
        if (state == 0)
        {
            profile.GetPlayerData().godMode = false;
        }
        else
        {
            profile.GetPlayerData().godMode = true;
        }
    }

    public void AddCoin()
    {
        profile.AddCoin(1000);
    }

    /// <summary>
    /// Grants 10 tokens unless a different count is passed.
    /// </summary>
    public void AddRevieTokken(int count = 10)
    {
        profile.AddRevieTokken(count);
    }

    public void AddDNA()
    {
        profile.AddDNA(1);
    }

    public void AddTenDNA()
    {
        profile.AddDNA(10);
    }
    /// <summary>
    /// Moves the next opening to 30 seconds from now: 30000 ms times 10000 ticks per ms is
    /// 300,000,000 ticks. The daily reward then reloads from that value.
    /// </summary>
    public void ResetDailyReward()
    {
        Profile.Instance.GetPlayerData().nextOpening = System.DateTime.Now.Ticks + 30000L * 10000L;
        Profile.Instance.DailyReward.Load();
    }
    /// <summary>
    /// Order matters. Both preference stores are wiped and saved before Profile reloads, so the
    /// auto-sync check reads the reloaded profile. The cloud save is reset only if that reloaded
    /// value is enabled. The listed products are consumed when a store is present, the SoundManager
    /// object is destroyed, and the splash scene is loaded.
    /// </summary>
    public void ResetProfile()
    {
        PlayerPrefs.DeleteAll();
        ProtectedPlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        profile.Load();
        if(profile.GetPlayerData().autoSyncEnabled)
        {
            PluginManager.cloudSave.Reset("GIU_DASH_ProfileData");
        }
        

        if (PluginManager.Instance.Microtransactions != null)
        {
            PluginManager.Instance.Microtransactions.ConsumeProduct(PluginManager.IAP_Ids[eIAP.infiniteLiquid]);
            PluginManager.Instance.Microtransactions.ConsumeProduct(PluginManager.IAP_Ids[eIAP.infiniteContinue]);
            PluginManager.Instance.Microtransactions.ConsumeProduct(PluginManager.IAP_Ids[eIAP.unlockGates]);
            PluginManager.Instance.Microtransactions.ConsumeProduct(PluginManager.IAP_Ids[eIAP.recipeBook]);
            PluginManager.Instance.Microtransactions.ConsumeProduct(PluginManager.IAP_Ids[eIAP.noAds]);
        }
        DestroyImmediate(SoundManager.Instance.gameObject);
        SceneManager.LoadScene("splash");
    }

    public void UnlockMyLevels()
    {
        profile.GetPlayerData().myLevelsDebug = true;
        profile.Save(false);
    }

    public void UnLockAll()
    {
        ConfigDatabase.unLockAll = true;
    }

    public void CompleteAllLevel()
    {
        ConfigDatabase.unLockAll = true;
        ConfigDatabase.completeAll = true;
    }

    /// <summary>
    /// A message popup already on top is closed first, so a new one does not stack on it. If cloud
    /// save is missing or unsupported, the toggle and the flag are forced off whatever state was
    /// requested.
    /// </summary>
    public void OnAutoSyncToggle(int state)
    {
        if(GuiPanelManager.Instance.GetTopPopup() != null)
        {
            if(GuiPanelManager.Instance.GetTopPopup().Equals("Message Popup"))
            {
                GuiPanelManager.Instance.CloseTopPopup();
            }
        }

        if (PluginManager.cloudSave == null)
        {
            autoSyncToggle.Initialize(0);
            profile.GetPlayerData().autoSyncEnabled = false;

            GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_CLOUD_NOT_AVAILABLE"));
            return;
        }

        if (!PluginManager.cloudSave.IsCloudSaveSupported())
        {

            GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_CLOUD_NOT_AVAILABLE"));
            autoSyncToggle.Initialize(0);
            profile.GetPlayerData().autoSyncEnabled = false;
            return;
        }

        if (state == 0)
        {
            profile.GetPlayerData().autoSyncEnabled = false;
        }
        else
        {
            profile.GetPlayerData().autoSyncEnabled = true;
        }
    }

    public void OnNotificationToggle(int state)
    {
        if (state == 0)
        {
            profile.GetPlayerData().wantNotification = false;
        }
        else
        {
            profile.GetPlayerData().wantNotification = true;

        }
    }

    /// <summary>
    /// Cycles through the languages and wraps to the first. Example with 3 languages: index 2
    /// becomes 3 and then wraps to 0. The choice is saved, and the panel is deactivated and
    /// reactivated, which runs OnDisable and OnEnable on its components again.
    /// </summary>
    public void ButtonLanugagePressed()
    {
        currentLanguageIndex++;
        if (currentLanguageIndex >= localization.Languages.Length)
            currentLanguageIndex = 0;

        ChangeLanguage(currentLanguageIndex);
        PlayerPrefs.SetInt("languageID", currentLanguageIndex);

        PlayerPrefs.Save();

        this.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Adds 3 daily purple stars, the value behind the online panel's progress bars, and saves.
    /// </summary>
    public void ButtonAddPurpleStar()
    {
        Profile.Instance.GetPlayerData().dailyPurplestar += 3;
        Profile.Instance.Save(false);
    }

    /// <summary>
    /// index must fall within localization.Languages.
    /// </summary>
    private void ChangeLanguage(int index)
    {
        localization.SetLanguage(localization.Languages[index].Id);
        languageText.text = localization.CurrentLanguage.Name;
    }

    /// <summary>
    /// The blocker popup stays open until the restore result callback closes it. The second
    /// delegate receives the restored product names. For noAds it sets infiniteNoADS to false and
    /// turns interstitials off, then saves the profile.
    /// </summary>
    public void ButtonRestorePurchases()
    {
        GuiPanelManager.Instance.OpenPopup("Blocker Popup");
        if (PluginManager.Instance.Microtransactions != null)
        {
            PluginManager.Instance.Microtransactions.RestorePurchases(delegate(Microtransactions.RestoreResult result)
            {
                GuiPanelManager.Instance.ClosePopup("Blocker Popup");
                if (result.success)
                {
                    GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_RESTORE_OK"), false);
                }
                else
                {
                    GuiPanelManager.Instance.OpenMessagePopup(result.error);
                }
            }, delegate (Microtransactions.RestoredProductHandler productHandler)
            {
                foreach(string name in productHandler.restoredProductNames)
                {
                    if(name == eIAP.noAds.ToString())
                    {
                        Profile.Instance.GetPlayerData().infiniteNoADS = false;
                        PluginManager.interstitialShouldOpen = false;

                    }
                }
                Profile.Instance.Save(true);
            });
        }
        else
        {
            GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_RESTORE_FAIL"));
        }
    }

    /// <summary>
    /// Clears only the protected store, which holds values such as level stars. Ordinary
    /// PlayerPrefs, such as the language, are kept.
    /// </summary>
    public void ButtonResetProgress()
    {
        ProtectedPlayerPrefs.DeleteAll();
    }

    public void OnOpenLeaderBoards()
    {
        PluginManager.social.ShowLeaderboards();
    }

    public void OnOpenAchievements()
    {
        PluginManager.social.ShowAchievements();
    }

    public void RateIt()
    {
        
    }
}
