/*
 * A popup that refills a blob's energy, with coins or a rewarded video, and then starts a level.
 * OnOpened reads the glass index, level data, restart flag and close callback from its messages,
 * shows a sleeping copy of the glass's blob, and hides the coin option while the selected blob is
 * a trial blob. After a successful purchase, GrantEnergy writes the energy to protected prefs.
 * LoadLevel then either plays the level selector's travel animation or reloads the current or next
 * level. OpenLab leads to the lab panel instead, through a scene change when called from the game
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using ALLETOR.GuiManager;
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class EnergyPopupController : DashGuiPopup
{
    [SerializeField]
    private Transform BlobHolder;

    /// <summary>
    /// Message keys that OnOpened reads; callers use these constants to fill the dictionary.
    /// </summary>
    public const string glassIndexMsg = "glassIndex";

    public const string callBackFctMsg = "callBackFunction";

    public const string levelNameMsg = "levelName";

    public const string levelIndexMsg = "levelIndex";

    public const string levelButtonMsg = "levelButton";

    public const string isRestartMsg = "isRestart";

    /// <summary>
    /// Stays -1 until OnOpened sets it. It indexes OwnBlobs and forms the energy_&lt;index&gt;
    /// prefs key.
    /// </summary>
    private int glassIndex = -1;

    private Recipe currentChar;

    private Action callBack;

    private UICharacterController selectedBlobController;

    [SerializeField]
    private Text coinPrice;

    [SerializeField]
    private GameObject coinButton;

    [SerializeField]
    private GameObject videoButton;

    [SerializeField]
    private Text messageText;

    private int levelIndex;

    private string levelName;

    private bool isRestart;

    private LevelButton levelButton;

    [SerializeField]
    private GameObject labButton;

    private void Start()
    {
        coinPrice.text = ConfigDatabase.Instance.energyPrice.ToString();
    }

    private void OnEnable()
    {
        // The rewarded video is offered only while some network is reachable, and this is checked
        // again on each enable.
        videoButton.GetComponent<Button>().interactable = (Application.internetReachability != NetworkReachability.NotReachable);

        if (selectedBlobController)
        {
            selectedBlobController.ChangeState(UICharacterStates.Sleeping);
        }

        // Until the tutorial ends, points the tutorial hand at the lab button half a second after
        // each enable.
        if (Profile.Instance.tutorialState != TutorailStates.end)
        {
            StartCoroutine(ShowTutorialHand(labButton));
        }
    }

    private void SetBlob()
    {
        var blobData = new BlobStruct();
        blobData.glassIndex = glassIndex;
        // The recipe id is set to -1 before Load; the preview prefab is then taken from
        // blobRecipe.
        blobData.recipeId = -1;
        blobData.Load();

        // Keeps a single preview: the old instance is destroyed before a new one is spawned under
        // BlobHolder.
        if (selectedBlobController != null)
        {
            Destroy(selectedBlobController.gameObject);
        }

        selectedBlobController = Instantiate(blobData.blobRecipe.UICharacter, BlobHolder);
        selectedBlobController.ChangeState(UICharacterStates.Sleeping);
    }

    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);

        // Each key is optional, and a missing key keeps the value left from an earlier opening.
        if (messages.ContainsKey(callBackFctMsg))
        {
            callBack = messages[callBackFctMsg] as Action;
        }

        if (messages.ContainsKey(glassIndexMsg))
        {
            glassIndex = (int)messages[glassIndexMsg];
        }

        if (messages.ContainsKey(levelIndexMsg))
        {
            levelIndex = (int)messages[levelIndexMsg];
        }

        if (messages.ContainsKey(levelNameMsg))
        {
            levelName = (string)messages[levelNameMsg];
        }

        if (messages.ContainsKey(levelButtonMsg))
        {
            levelButton = messages[levelButtonMsg] as LevelButton;
        }

        if (messages.ContainsKey(isRestartMsg))
        {
            isRestart = (bool)messages[isRestartMsg];
        }

        // Needs glassIndex to be valid by now, either from this message or from an earlier
        // opening.
        currentChar = Profile.Instance.GetPlayerData().OwnBlobs[glassIndex].blobRecipe;

        // The trial check looks at the selected blob, not the glass's blob, and also chooses the
        // message text key.
        var isTrialBlobSelected = Profile.Instance.GetPlayerData().OwnBlobs[Profile.Instance.GetPlayerData().selectedBlobId].trialBlob;
        coinButton.SetActive(!isTrialBlobSelected);
        messageText.text = LocalizationManager.Instance.GetString(isTrialBlobSelected ? "ID_BLOBENERGY_TRY" : "ID_BLOBENERGY");
        SetBlob();
    }

    public void BuyEnergyWithCoin()
    {
        // UseCoin reports whether the coins were spent. The event is logged with that result
        // either way, and on failure the popup just stays open.
        var result = Profile.Instance.UseCoin(ConfigDatabase.Instance.energyPrice);
        RenvevoUtil.GetInstance().LogEventUseCoin("BuyEnergyWithCoin", ConfigDatabase.Instance.energyPrice, result);
        if (result)
        {
            GrantEnergy();
            ALLETOR.GuiManager.GuiPanelManager.Instance.CloseTopPopup();
            LoadLevel();
        }
    }

    public void BuyEnergyWithVideo()
    {
        RenvevoUtil.GetInstance().TEAAdAction("gt_ad_button_click", "buyEnergyWithVideo", "energy");
        PluginManager.ads.ShowVideoAd(eAdNetwork.SuperSonic, result =>
        {
            RenvevoUtil.GetInstance().LogEventViewAds("buyEnergyWithVideo", result, "energy");
            if (result)
            {
                GrantEnergy();
                LoadLevel();
            }
        });
        // Closes at once without waiting for the ad. The callback above grants energy and loads
        // the level only when result is true.
        ALLETOR.GuiManager.GuiPanelManager.Instance.ClosePopup("Energy Popup");
    }

    public void Close()
    {
        CloseThis();
    }

    public void OpenLab()
    {
        CloseThis();

        // From the game scene, queues mainMenu for the next scene and a "GUI" message that opens
        // LaborContainer, which the panel manager's Start reads, then loads through the loading
        // scene. Anywhere else it just swaps panels.
        if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("game"))
        {
            SoundManager.Instance.DestroyLoop("BackgroundMusic");

            Hashtable levelToLoad = new Hashtable();
            levelToLoad.Add("LevelToLoad", "mainMenu");
            ALLETOR.Messenger.Messenger.Instance.SendMessageToNextScene(levelToLoad);

            Hashtable whereToOpen = new Hashtable();
            whereToOpen.Add("OpenPanel", "LaborContainer");
            ALLETOR.Messenger.Messenger.Instance.SendDefaultMessage("GUI", whereToOpen);

            TransitionEffectHandler.LoadSceneWithTransition("loadingScene");
        }
        else
        {
            ALLETOR.GuiManager.GuiPanelManager.Instance.ClosePopup("Energy Popup");
            ALLETOR.GuiManager.GuiPanelManager.Instance.OpenPanel("LaborContainer");
        }
    }

    void LoadLevelAfterTransitionFinished()
    {
        // Opens the level in the world last stored under lastPlayedWorld, or world 0 if none is
        // stored.
        LevelLoader.LoadLevel(levelName, levelIndex, Protection.ProtectedPlayerPrefs.GetInt("lastPlayedWorld", 0));
    }

    protected internal override void OnWillClosed(string id)
    {
        base.OnWillClosed(id);

        // The callback runs on every close, whether energy was bought or not.
        if (callBack != null)
        {
            callBack();
        }
    }

    private void GrantEnergy(bool shoouldGrant = true)
    {
        if (shoouldGrant)
        {
            // A trial blob gets only 1 energy when inside a level or with the level selector
            // shown; otherwise the glass's recipe Energy is written.
            if (Profile.Instance.GetPlayerData().OwnBlobs[Profile.Instance.GetPlayerData().selectedBlobId].trialBlob && (LevelManager.Instance || LevelSelectorPanel.Instance.gameObject.activeInHierarchy))
            {
                Protection.ProtectedPlayerPrefs.SetInt("energy_" + glassIndex, 1);
            }
            else
            {
                Protection.ProtectedPlayerPrefs.SetInt("energy_" + glassIndex, currentChar.Energy);
            }

            // The glass display is refreshed only when a blob holder manager exists.
            if (BlobHolderManager.blobHolderManager) BlobHolderManager.blobHolderManager.selectedGlass.RefreshEnergy();

            Profile.Instance.GetPlayerData().EnergyLoaded?.Invoke();
            Profile.Instance.Save();
        }
    }

    private void LoadLevel()
    {
        //is the level selector open
        if (LevelSelectorPanel.Instance && LevelSelectorPanel.Instance.gameObject.activeInHierarchy)
        {
            LevelSelectorPanel.Instance.EnergyUseVisuals();
            LevelSelectorPanel.Instance.levelStartedLoading = true;
            LevelSelectorPanel.Instance.movingBlob.Travel(levelButton, () => { LoadLevelAfterTransitionFinished(); });
            // Remembers the level name per world, under the key <world>_LastPlayedLevelName.
            Protection.ProtectedPlayerPrefs.SetString(Protection.ProtectedPlayerPrefs.GetInt("lastPlayedWorld", 0) + "_LastPlayedLevelName", levelName);

            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.levelButtonClicked);

            PlayerPrefs.Save();
        }
        else if (LevelManager.Instance)//are we in a level
        {
            string levelToLoad = "";
            int levelTotalIndex = 0;
            int worldNumber = 0;
            // If this is not a restart and a next level exists, level number + 1 of the same world
            // loads; for example, level 4 leads to 5. Otherwise the current level reloads and
            // restarts is set to 1.
            if (!isRestart && ConfigDatabase.Instance.GetLevelData(LevelManager.Instance.ActualLevel.levelNumber + 1, LevelManager.Instance.ActualLevel.worldIndex, ref levelToLoad, ref levelTotalIndex, ref worldNumber))
            {
                LevelLoader.LoadLevel(levelToLoad, LevelManager.Instance.ActualLevel.levelNumber + 1, LevelManager.Instance.ActualLevel.worldIndex);
                return;
            }

            LevelLoader.LoadLevel(LevelManager.Instance.ActualLevel.levelName, LevelManager.Instance.ActualLevel.levelNumber, LevelManager.Instance.ActualLevel.worldIndex);
            GameStateController.restarts = 1;
        }
    }

    IEnumerator ShowTutorialHand(GameObject go)
    {
        yield return new WaitForSeconds(0.5f);

        var tutorialMessages = new Dictionary<object, object>();
        tutorialMessages.Add("tutorial", true);

        // Reaching this from the levelSelect step advances the tutorial to laborCreator, logs it
        // and saves the profile.
        if (Profile.Instance.tutorialState == TutorailStates.levelSelect)
        {
            Profile.Instance.tutorialState = TutorailStates.laborCreator;
            AnalyticsManager.LogEvent("tutorial_levelselect_succes");
            RenvevoUtil.GetInstance().TEATutorialAction(TentacleSDK.eTEATutorialType.TEATutorialTypeCustom, "tutorial_levelselect_succes");
            Profile.Instance.Save();
        }

        ALLETOR.GuiManager.GuiPanelManager.Instance.OpenPopup("TutorialPopup", tutorialMessages);

        // Points the tutorial at the object passed in, which OnEnable sets to the lab button.
        TutorialPopup.Instance.ShowTutorial(go, 1, true);
    }
}
