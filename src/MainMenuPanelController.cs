/*
 * Controls the main menu. On Awake it either sends a player in the first tutorial state straight
 * into the first level, or starts a cloud sync once the tutorial has ended. Each time the panel
 * opens it refreshes the online-levels button, the no-ads button and the "my levels" button, which
 * unlocks by stars or a debug flag and plays its unlock animation once, guarded by a protected
 * pref. It mirrors the cloud save plugin's state on an indicator, listening from Awake to
 * OnDestroy and re-reading the state on every open. Button handlers open other panels, buy the
 * no-ads product or start a cloud sync.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ALLETOR.GuiManager;

public class MainMenuPanelController : DashGuiPanel
{
    private GameObject canvasObject;

    public CloudSaveIndicator cloudSaveIndicator;

    [SerializeField]
    private Button levelButton;
    [SerializeField]
    private Button levelButtonDisable;

    [SerializeField]
    private Text starText;

    [SerializeField]
    private GameObject NoAdsBUtton;
    public bool noAds;

    [SerializeField]
    private GameObject onlineButton;
    [SerializeField]
    private GameObject onlineDisable;
    protected override void StartOpenedAnimation()
    {
        // During a transition the open animation jumps to its end (layer 0, normalized time 1)
        // before the base open handling runs.
        if (isTransition)
        {
            animator.Play(openAnimationState, 0, 1);
        }
        base.StartOpenedAnimation();
    }
    void Awake()
    {
        // The cloud save plugin may be absent, so each use is null-checked; the handler added here
        // is removed in OnDestroy.
        if (PluginManager.cloudSave != null)
        {
            PluginManager.cloudSave.onChangedState += OnCloudSaveChangedState;
        }

        // In the first tutorial state the menu is skipped: the selected blob's energy is set to 2
        // under the key the level selector reads, the first level of world 0 loads, and firstRun
        // is cleared in plain PlayerPrefs.
        if (Profile.Instance.tutorialState == TutorailStates.prender)
        {
            if (Profile.Instance.tutorialState == TutorailStates.prender)
            {
                Protection.ProtectedPlayerPrefs.SetInt("energy_" + Profile.Instance.GetPlayerData().selectedBlobId.ToString(), 2);
            }

            LevelLoader.LoadLevel(ConfigDatabase.Instance.Levels[0].LevelNames[0], 1, 0, false);
            UnityEngine.PlayerPrefs.SetInt("firstRun", 0);
            return;
        }
        else if (Profile.Instance.tutorialState == TutorailStates.end)
        {
            // Cloud sync starts only once the tutorial has ended.
            Profile.Instance.GetPlayerData().CloudSync();
        }
        
    }

    void Start()
    {
       
    }

    void OnDestroy()
    {
        if (PluginManager.cloudSave != null)
        {
            PluginManager.cloudSave.onChangedState -= OnCloudSaveChangedState;
        }
    }

    void OnCloudSaveChangedState(CloudSaveState state)
    {
        // Any other state leaves the indicator unchanged.
        switch (state)
        {
            case CloudSaveState.Error:
                cloudSaveIndicator.IndicateError();
                break;

            case CloudSaveState.Progress:
                cloudSaveIndicator.IndicateProgress();
                break;

            case CloudSaveState.Success:
                cloudSaveIndicator.IndicateSuccess();
                break;
        }
    }

    public void SetMyLevels()
    {
        levelButton.gameObject.SetActive(true);
    }
    public void SetMyLevelsDisable()
    {
        levelButtonDisable.gameObject.SetActive(false);
        animator.SetBool("MyLevelsUnlocked", false);
    }

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
      
        base.OnOpened(messages);
        if (canvasObject == null)
        {
            // Looked up once, two levels up the hierarchy, and kept for later opens.
            canvasObject = transform.parent.parent.gameObject;
        }

        CheckForOnlineLevels();

        Profile.Instance.PopulateOwnedBlobsList();

        // infiniteNoADS is copied into the interstitial flag; the no-ads button shows only when
        // that flag and the inspector's noAds are both true.
        PluginManager.interstitialShouldOpen = Profile.Instance.GetPlayerData().infiniteNoADS ;
        NoAdsBUtton.SetActive(PluginManager.interstitialShouldOpen && noAds);

        // "My levels" counts as unlocked when stars reach the configured threshold, or when
        // myLevelsDebug is set.
        var unlockedBySTars = Profile.Instance.GetPlayerData().stars >= ConfigDatabase.Instance.levelSelectorUnlockStars;
        // The pref starts true, so the unlock animation plays on the first open that meets the
        // condition. The flag is then written false and the profile saved, so later opens take the
        // else branch and set the buttons directly.
        if (Protection.ProtectedPlayerPrefs.GetBool("MyLevelsUnlocked", true) && (unlockedBySTars || Profile.Instance.GetPlayerData().myLevelsDebug))
        {
            starText.text = Profile.Instance.GetPlayerData().stars + "/" + ConfigDatabase.Instance.levelSelectorUnlockStars;
            animator.SetBool("MyLevelsUnlocked", true);
            Protection.ProtectedPlayerPrefs.SetBool("MyLevelsUnlocked", false);
            Profile.Instance.Save(false);
        }
        else
        {
            levelButton.gameObject.SetActive(unlockedBySTars || Profile.Instance.GetPlayerData().myLevelsDebug);
            // The disabled button is the inverse of the enabled one; activeInHierarchy also
            // depends on the button's parents being active.
            levelButtonDisable.gameObject.SetActive(!levelButton.gameObject.activeInHierarchy);
            starText.text = Profile.Instance.GetPlayerData().stars + "/" + ConfigDatabase.Instance.levelSelectorUnlockStars;
        }

        //Analytics - Screen - MainMenu
        RenvevoUtil.GetInstance().TEAModuleConversion(2,"主界面");

        if (PluginManager.cloudSave != null)
        {
            // Syncs the indicator with the current state on every open, not only when the state
            // changes.
            OnCloudSaveChangedState(PluginManager.cloudSave.State);
        }
    }



    private void CheckForOnlineLevels()
    {
        // The online button is enabled when either the daily-best or the top list has entries;
        // when both are empty, the disabled placeholder shows instead.
        if (OnlineLevelManager.Instance.DailyBestLevels.Count.Equals(0) && OnlineLevelManager.Instance.TopLevels.Count.Equals(0))
        {
            onlineButton.SetActive(false);
            onlineDisable.SetActive(true);
        }
        else
        {
            onlineButton.SetActive(true);
            onlineDisable.SetActive(false);
        }
    }



    public void OnMoreGames()
    {
        GetComponentInParent<DashPanelManager>().OpenMoreGames(GetComponentInParent<Canvas>().gameObject);
        ZalderexMoreGames.MoreGamesPanelController.Instance.Show();
    }

    public void NoAds()
    {
        // A blocker popup stays up during the purchase and is closed in the callback whatever the
        // result.
        GuiPanelManager.Instance.OpenPopup("Blocker Popup", null);

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("item", PluginManager.IAP_Ids[eIAP.noAds]);
        AnalyticsManager.LogEvent("purchase-iap", parameters);

        // On success both no-ads flags are cleared, which hides the button, and the profile is
        // saved; on failure the error text appears in a message popup.
        PluginManager.Instance.Microtransactions.BuyProduct(eIAP.noAds.ToString(), false, (result) =>
        {
            GuiPanelManager.Instance.ClosePopup("Blocker Popup");
            if (result.success)
            {
                Profile.Instance.GetPlayerData().infiniteNoADS = false;
                PluginManager.interstitialShouldOpen = false;
                NoAdsBUtton.SetActive(PluginManager.interstitialShouldOpen);
                Profile.Instance.Save(false);
            }
            else
            {
                GuiPanelManager.Instance.OpenMessagePopup(result.error, true);
            }
        });
    }
    public void Play()
    {
        GuiPanelManager.Instance.OpenPanel("LevelPackSelectorPanel", null);
    }
    public void OpenLab()
    {
        // The lab opens only after the tutorial has ended; before that, a localized message asks
        // the player to finish it, as OpenOnline also does.
        if (Profile.Instance.tutorialState == TutorailStates.end)
        {
            GuiPanelManager.Instance.OpenPanel("LaborContainer", null);
        }
        else
        {
            GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_FINIS_TUTORIAL"), true);
        }
    }
    public void OpenOnline()
    {
        if (Profile.Instance.tutorialState == TutorailStates.end)
        {
            GuiPanelManager.Instance.OpenPanel("OnlineLevels Panel", null);
        }
        else
        {
            GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_FINIS_TUTORIAL"), true);
        }
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void CloudSave()
    {
        // Does nothing when offline, when no cloud save plugin exists, or when the plugin reports
        // no support.
        if (Application.internetReachability == NetworkReachability.NotReachable || PluginManager.cloudSave == null || !PluginManager.cloudSave.IsCloudSaveSupported())
        {
            return;
        }
        // Closes the top popup only when it is the message popup.
        if (GuiPanelManager.Instance.GetTopPopup() != null && GuiPanelManager.Instance.GetTopPopup().Equals("Message Popup"))
        {
            GuiPanelManager.Instance.CloseTopPopup();
        }

        if (PluginManager.cloudSave == null)
        {
            GuiPanelManager.Instance.OpenMessagePopup(LocalizationManager.Instance.GetString("ID_CLOUD_NOT_AVAILABLE"), true);
        }
        else
        {
            // Past the early return, support is known to be true, so auto sync is switched on
            // before syncing and saving locally.
            Profile.Instance.GetPlayerData().autoSyncEnabled = PluginManager.cloudSave.IsCloudSaveSupported();
            Profile.Instance.GetPlayerData().CloudSync();
            PluginManager.firstStart = true;
            Profile.Instance.GetPlayerData().Save(false);
        }
    }
}
