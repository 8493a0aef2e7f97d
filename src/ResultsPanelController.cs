/*
 * Drives the end-of-level results panel. When the panel manager opens it with a GameState message,
 * OnOpened picks a win, skip or loss layout, fills stars, collected resources and the Next button
 * state, and parks the selected blob's UI character at the matching anchor. On a loss after an
 * activated checkpoint, a five-second countdown restarts the level unless the player pays coins,
 * spends a revive token or watches a video ad to continue from the checkpoint. The restarting
 * flag, cleared in OnEnable, keeps a restart or continue from running twice, and
 * GameStateController.restarts both prices the continue and is reset to 1 by the main menu,
 * restart, reload and next-level paths. MultiplyRewards, hooked to GameStateController in Start,
 * scales rewards that are already on screen and credits the profile with only the extra.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ALLETOR.Config;
using ALLETOR.GuiManager;
using ALLETOR.Messenger;

public class ResultsPanelController : DashGuiPanel
{
    /// <summary>
    /// Appended to the full level name to form the preference key that records whether that level
    /// was already rated. OnOpened reads it to choose between the rating prompt and the online
    /// main-menu button, and Rate sets it.
    /// </summary>
    public const string RateKey = "_alreadyRated";
    [Header("Continue Panel")]
    public Text coins;
    public Text token;
    public Image backgroundCircle;
    public GameObject charachter;
    public Image diamondImg;
    public Sprite[] diamondSpriteAnimation;
    GameObject glow;
    public Image ContinueButtonBackground;
    [SerializeField]
    private GameObject blueprintContainer;
    [SerializeField]
    private Image blueprintImage;
    [SerializeField]
    private GameObject energyIndicator;
    [SerializeField]
    private ProgressBar energy;
    [SerializeField]
    private Text energytext;
    [SerializeField]
    private Transform blobWinPos;
    [SerializeField]
    private Transform blobContinuePos;
    [SerializeField]
    private Transform blobSkipPos;
    [SerializeField]
    private Spin spin;
    [SerializeField] private Transform blobWinOnlinePos;

    public Button nextButton;
    public Button nextDisableButton;
    public Text nextGateStar;
    public Image nextGateStarBg1;
    public Image nextGateStarBg2;
    public Button spinButton;
    public GameObject mainMenuButton;
    public GameObject restartButton;
    public GameObject continuePanel;
    public Text checkpointCostText;
    public GameObject continueVideo;
    public GameObject continueRevive;
    public Text textIAP;

    [Header("ResultsPanel")]
    public GameObject winPanel;
    public GameObject skipPanel;
    public GameObject onlineWinPanel;
    public GameObject rateLevel;
    public Text platformsText;
    public Text onlinePlatformsText;
    public Text candyText;
    public Text collectedCoinsText;
    public Text collectedVial1Text;
    public Text collectedVial2Text;
    public Text collectedVial3Text;
    public Text collectedVial4Text;
    public Text collectedDNA;

    public RollingCounterText collectedCoinsCounterText;
    public RollingCounterText collectedVial1CounterText;
    public RollingCounterText collectedVial2CounterText;
    public RollingCounterText collectedVial3CounterText;
    public RollingCounterText collectedVial4CounterText;
    public RollingCounterText collectedDnaCounterText;
    public Text levelText;
    public Text worldText;
    public Text onlineLevelText;
    public Text onlineLevelAuthor;
    public Text skipLevelText;
    public Text totalCandyText;
    public Button onlineMainMenu;
    bool initialized = false;

    /// <summary>
    /// Handle of the running CheckPointCountDown, kept so ButtonRestart can stop it when the player
    /// restarts before the timer ends.
    /// </summary>
    Coroutine stopCorutine;
    [SerializeField]
    private GameObject[] stars;
    [SerializeField]
    private ProgressBar[] progressbars;
    [SerializeField]
    private GameObject[] onlineStars;
    [SerializeField]
    private ProgressBar[] onlineProgressbars;
    [SerializeField]
    private GameObject shine;
    [SerializeField]
    private GameObject popupGlow;
    [SerializeField]
    private Transform root;
    [SerializeField]
    private GameObject particle1;
    /// <summary>
    /// Set when a restart or checkpoint continue starts and cleared in OnEnable. It blocks a second
    /// restart or continue, such as a button press racing the countdown's own ButtonRestart call.
    /// </summary>
    bool restarting = false;
    public float delayBetweenFrames = 0.1f;
    public float delayBetweenAnimations = 3f;
    public float randomRangeDelay = 1;
    /// <summary>
    /// Tells the energy popup whether the refused load came from Reload (true) or Next (false).
    /// </summary>
    bool isRestartButton = false;

    public GameObject[] Stars
    {
        get { return stars; }
    }

    public ProgressBar[] ProgressBars
    {
        get { return progressbars; }
    }

    public GameObject[] OnlineStars
    {
        get { return onlineStars; }
    }

    public ProgressBar[] OnlineProgressBars
    {
        get { return onlineProgressbars; }
    }

    /// <summary>
    /// Index of the next star progress bar StarProgressFill animates. OnOpened resets it to 0 and
    /// it advances after a bar fills.
    /// </summary>
    int index;
    /// <summary>
    /// Base coin price of continuing from a checkpoint. The charge is this plus
    /// GameStateController.restarts, so with restarts at 1 the first continue costs 20 and the next
    /// 21, because each continue increments restarts.
    /// </summary>
    int continuePrice = 19;
    /// <summary>
    /// Platform count shown while the stars fill, eased each frame toward a share of
    /// ActualPlatforms.
    /// </summary>
    int completedPlatforms = 0;
    /// <summary>
    /// Filled by the GetLevelData ref calls in OnOpened, so ButtonNextLevel only knows which level
    /// to load after the panel has opened in the win or skip branch.
    /// </summary>
    string nextLevelName;
    /// <summary>
    /// Guards the save and next-scene message in ButtonNextLevel, so a second press after a refused
    /// load does not send them again.
    /// </summary>
    bool messageSetup;

    UICharacterController selectedBlobController;
    /// <summary>
    /// Star rating earned on a win, from 0 to 3. StarProgressFill uses it as the number of bars to
    /// fill.
    /// </summary>
    int star = 0;
    const string rated = "_rated";

    /// <summary>
    /// Runs each time the panel becomes active. It refreshes the continue price and subscribes
    /// SetEnergy to energy and blob-selection changes and SpinTutorial to the spin reward. It shows
    /// the revive-token continue button when the player holds at least one token and the video
    /// button otherwise, and enables the video button only when the device reports network
    /// reachability.
    /// </summary>
    private void OnEnable()
    {
        restarting = false;
        // Shows the same price ButtonContinueFromCheckPoint will charge for the current restarts
        // count.
        checkpointCostText.text = (GameStateController.restarts + continuePrice).ToString();
        Profile.Instance.GetPlayerData().EnergyLoaded += SetEnergy;
        Profile.Instance.GetPlayerData().NewBlobSelected += SetEnergy;
        continueRevive.SetActive(Profile.Instance.GetPlayerData().reviveToken > 0);
        continueVideo.SetActive(!continueRevive.activeSelf);
        continueVideo.GetComponent<Button>().interactable = Application.internetReachability != NetworkReachability.NotReachable;
        // Online stars start hidden; the fill coroutine turns them on again one at a time.
        for (int i = 0; i < 3; i++)
        {
            onlineStars[i].SetActive(false);
        }
        spin.RunAfterReward += SpinTutorial;
    }

    /// <summary>
    /// Removes the three handlers OnEnable added, so enable and disable cycles do not stack
    /// duplicate subscriptions.
    /// </summary>
    private void OnDisable()
    {
        Profile.Instance.GetPlayerData().NewBlobSelected -= SetEnergy;
        Profile.Instance.GetPlayerData().EnergyLoaded -= SetEnergy;
        spin.RunAfterReward -= SpinTutorial;
    }

    /// <summary>
    /// Builds a BlobStruct for the selected blob id with recipeId -1, loads it, and instantiates
    /// its UI character under root. The character stays hidden until OnOpened reparents and shows
    /// it. Start also hooks MultiplyRewards to the game state's reward-multiplier event.
    /// </summary>
    void Start()
    {
        var blobStruct = new BlobStruct();
        blobStruct.glassIndex = Profile.Instance.GetPlayerData().selectedBlobId;
        blobStruct.recipeId = -1;
        blobStruct.Load();
        if(selectedBlobController != null)
            Destroy(selectedBlobController.gameObject);
        selectedBlobController = Instantiate(blobStruct.blobRecipe.UICharacter, root);
        selectedBlobController.gameObject.SetActive(false);
        GameStateController.Instance.MultiplyRewards += MultiplyRewards;
    }

    /// <summary>
    /// Saves the level as a zero-star, uncompleted result, stops the background music loop and
    /// resets restarts to 1. It then queues the main menu as the next scene along with a GUI
    /// message that opens the level's back panel, and loads through the loading scene with a
    /// transition.
    /// </summary>
    public void ButtonMainMenu()
    {
        GameStateController.Instance.SaveLevelData(0, false);
        SoundManager.Instance.DestroyLoop("BackgroundMusic");
        GameStateController.restarts = 1;

        // A level number of -1 marks an online level here. Its name and author go along as
        // OpenPanelMessage, so the back panel learns which level was left.
        if (LevelManager.Instance.ActualLevel.levelNumber.Equals(-1))
        {
            Hashtable data = new Hashtable();
            data.Add("levelName", LevelManager.Instance.ActualLevel.levelName);
            data.Add("Author", LevelManager.Instance.ActualLevel.author);
            Messenger.Instance.SendMessageToNextScene(new Hashtable() { { "LevelToLoad", "mainMenu" } });
            Messenger.Instance.SendDefaultMessage("GUI", new Hashtable()
            {
                {"OpenPanel", LevelManager.Instance.ActualLevel.backPanel},
                { "OpenPanelMessage", data}

            });
        }
        else
        {
            Messenger.Instance.SendMessageToNextScene(new Hashtable() { { "LevelToLoad", "mainMenu" } });
            Messenger.Instance.SendDefaultMessage("GUI", new Hashtable() { { "OpenPanel", LevelManager.Instance.ActualLevel.backPanel } });
        }
        TransitionEffectHandler.LoadSceneWithTransition("loadingScene");
    }

    public void ButtonReload()
    {
        isRestartButton = true;
        // The energy animation plays only when the stored energy for the selected blob is above
        // zero, where the stored value defaults to 5 if never saved. Whether the load is allowed
        // is left to LevelLoader.LoadLevel, which returns false when it refuses.
        if (Protection.ProtectedPlayerPrefs.GetInt("energy_" + Profile.Instance.GetPlayerData().selectedBlobId, 5) > 0)
        {
            EnergyUseVisuals();
        }
        if (!LevelLoader.LoadLevel(
                LevelManager.Instance.ActualLevel.levelName,
                LevelManager.Instance.ActualLevel.levelNumber,
                LevelManager.Instance.ActualLevel.worldIndex))
        {
            // On a refused load, the Next button is made clickable again and the energy popup
            // opens with isRestart true; restarts keeps its value.
            nextButton.interactable = true;
            OpenEnergyPopup();
            return;
        }
        GameStateController.restarts = 1;
    }

    /// <summary>
    /// Called after the spin wheel pays out. During the level-up tutorial step it points the
    /// tutorial hand at Next. On level 2 it also advances the tutorial state, logs success and
    /// saves the profile, so the step does not repeat.
    /// </summary>
    public void SpinTutorial()
    {
        if (Profile.Instance.tutorialState == TutorailStates.levlup)
        {
            StartCoroutine(ShowTutorialHand(nextButton.gameObject));
            if (LevelManager.Instance.ActualLevel.levelNumber == 2)
            {
                Profile.Instance.tutorialState = TutorailStates.laborFeed;
                AnalyticsManager.LogEvent("tutorial_ingame_succes");
                RenvevoUtil.GetInstance().TEATutorialAction(1, "tutorial_ingame_succes");
                Profile.Instance.Save();
            }
        }
    }

    /// <summary>
    /// Performs a full restart from the first spawn point. It stops the checkpoint countdown,
    /// resets game values and platform population, moves the spawn back and saves a zero-star
    /// result. It then rebuilds the whole level, starts play, and clears the activated checkpoints,
    /// so a later death shows no continue offer until a checkpoint is reached again.
    /// </summary>
    public void ButtonRestart()
    {
        if (!restarting)
        {
            restarting = true;
            if (stopCorutine != null)
            {
                StopCoroutine(stopCorutine);
                stopCorutine = null;
            }
            GameStateController.Instance.RestartValues();
            GameStateController.Instance.OnPopulationChange(GameStateController.Instance.ActualPlatforms);
            CharacterHandler.Instance.spawnPosition.transform.position = CharacterHandler.Instance.firstSpawnPosition;
            CharacterHandler.Instance.RestartCharacter();
            GameStateController.Instance.SaveLevelData(0, false);
            LevelManager.Instance.RestartLevel(onlyPlatforms: false);
            CharacterHandler.Instance.StartGame(false);
            GameStateController.Instance.cpData.alreadyActivatedCheckPointIDs.Clear();
            GameStateController.restarts = 1;
        }
    }

    public void ButtonContinueFromCheckPoint(bool video = false)
    {
        if (!restarting)
        {
            bool res = false;
            // Without a video, the player pays restarts plus continuePrice coins. UseCoin's result
            // decides whether to go on, and the attempt is logged either way.
            if (!video)
            {
                res = Profile.Instance.UseCoin(GameStateController.restarts + continuePrice);
                RenvevoUtil.GetInstance().LogEventUseCoin("ButtonContinueFromCheckPoint", GameStateController.restarts + continuePrice, res);
            }
            // A failed coin payment ends here with nothing changed. Video and token continues
            // arrive with video set and skip the payment.
            if ((!video && !res))
                return;
            if (!video)
            {
                // Analytics for coin revives only; the label strings are passed as they stand.
                AnalyticsManager.LogEvent("purchase-coin", new Dictionary<string, object>() { { "item", "checkpoint" } });

                Dictionary<string, object> paras = new Dictionary<string, object>();
                var isOnlineLevel = LevelManager.Instance.ActualLevel.backPanel.Contains("OnlineLevels");
                paras.Add("ectype_type", isOnlineLevel ? "线上关卡" : "普通关卡");
                paras.Add("ectype_id", LevelManager.Instance.ActualLevel.levelNumber);
                paras.Add("method", "金币复活");
                RenvevoUtil.GetInstance().TEALogEvent("gt_revive", paras);
            }
            restarting = true;
            GameStateController.Instance.SaveLevelData(0, false);
            // Restores the counters saved at the last checkpoint before the character restarts, so
            // the HUD refreshed by UpdateTexts matches the checkpoint snapshot.
            var data = GameStateController.Instance.cpData;
            GameStateController.Instance.ActualPlatforms = data.numberOfplatforms;
            GameStateController.Instance.ActualCoin = data.numberOfCandies;
            GameStateController.Instance.recipeSnippets = data.DNA;
            GameStateController.Instance.vial1 = data.vial1;
            GameStateController.Instance.vial2 = data.vial2;
            GameStateController.Instance.vial3 = data.vial3;
            GameStateController.Instance.vial4 = data.vial4;
            UIHandler.Instace.UpdateTexts();
            GameStateController.Instance.StartFromCheckPoint(data);
            CharacterHandler.Instance.RestartCharacter();
            // Only platforms are rebuilt, unlike the full restart, and StartGame(true) starts the
            // character from the checkpoint.
            LevelManager.Instance.RestartLevel(onlyPlatforms: true);
            CharacterHandler.Instance.StartGame(true);
            // Sets the time scale back to 1, because the video path freezes it while the ad plays.
            Profile.Instance.TimeScaler(1);
            GameStateController.Instance.OnPopulationChange(GameStateController.Instance.ActualPlatforms);
            GuiPanelManager.Instance.OpenPanel("Ingame Panel");
            // Raises the price of the next continue by one coin.
            GameStateController.restarts++;
        }
    }

    public void ButtonContinueFromCheckPointVideo()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (!restarting)
            {
                // A held revive token is spent first. The logging call passes a fixed 250 together
                // with whether the token was used.
                bool usedToken = Profile.Instance.UseReviveTokken(1);
                RenvevoUtil.GetInstance().LogEventUseReviveTokken(250, usedToken);
                var teaParameters = new Dictionary<string, object>();
                var isOnlineLevel = LevelManager.Instance.ActualLevel.backPanel.Contains("OnlineLevels");
                teaParameters.Add("ectype_type", isOnlineLevel ? "线上关卡" : "普通关卡");
                teaParameters.Add("ectype_id", LevelManager.Instance.ActualLevel.levelNumber);

                if (usedToken)
                {
                    ButtonContinueFromCheckPoint(true);
                    teaParameters.Add("method", "代币复活");
                    RenvevoUtil.GetInstance().TEALogEvent("gt_revive", teaParameters);
                }

                else
                {
                    // With no token, time is frozen while the rewarded video plays.
                    Profile.Instance.TimeScaler(0.0f);
                    RenvevoUtil.GetInstance().TEAAdAction("gt_ad_button_click", "buttonContinueFromCheckPointVideo", "checkPoint");
                    PluginManager.ads.ShowVideoAd(eAdNetwork.SuperSonic, (res) => { 
                        RenvevoUtil.GetInstance().LogEventViewAds("buttonContinueFromCheckPointVideo", res, "checkPoint");
                        // On a finished video the player gets 4 revive tokens and the level
                        // continues with video set, so no coins are charged; the revive and token
                        // grant are logged.
                        if (res)
                        {
                            if (GuiPanelManager.Instance.GetCurrentlyOpenPanelID() == "Pause Panel")
                            {
                                Profile.Instance.TimeScaler(0.0f);
                            }
                            Profile.Instance.AddRevieTokken(4);
                            ButtonContinueFromCheckPoint(true);
                            teaParameters.Add("method", "激励视频复活");
                            RenvevoUtil.GetInstance().TEALogEvent("gt_revive", teaParameters);
                            RenvevoUtil.GetInstance().TEAGetCoins("复活代币", "激励视频", 4, Profile.Instance.GetPlayerData().reviveToken);
                        }
                        else
                        {
                            // A skipped or failed video restores normal time.
                            Profile.Instance.TimeScaler(1);
                        }
                    });            
                }
            }
        }
        else
        {
            // Pressed while offline, the button only re-syncs its interactable state with
            // reachability, which turns it off.
            continueVideo.GetComponent<Button>().interactable = Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    /// <summary>
    /// Maps an ad reward to its action. Only the revive reward is handled, and it continues from
    /// the checkpoint without a coin charge.
    /// </summary>
    void OnVideoFinished(eAdReward reward)
    {
        switch (reward)
        {
            case eAdReward.revive:
                ButtonContinueFromCheckPoint(true);
                break;
        }
    }

    public void EnergyUseVisuals()
    {
        StartCoroutine(EnergyUseAnim());
    }

    /// <summary>
    /// Plays the energy-spend feedback. It shows the particle, lowers the displayed number by one,
    /// and slides the bar down by one unit over about a second of frame time. Min clamps t, so the
    /// final drop is exactly 1; for example, a bar at 4 ends at 3.
    /// </summary>
    IEnumerator EnergyUseAnim()
    {
        particle1.SetActive(true);
        // int.Parse needs the label to hold the integer SetEnergy wrote.
        energytext.text = (int.Parse(energytext.text) - 1).ToString();
        float start = energy.CurrentValue;
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime;
            energy.CurrentValue = start - Mathf.Min(t, 1);
            yield return null;
        }

        particle1.SetActive(false);
    }

    /// <summary>
    /// Starts the fill for the next bar in the given set. The campaign and online sets share index
    /// and star.
    /// </summary>
    public void StarProgressBarFill(ProgressBar[] progressbars, GameObject[] stars)
    {
        StartCoroutine(StarProgressFill(progressbars, stars));
    }
    private IEnumerator StarProgressFill(ProgressBar[] progressbars, GameObject[] stars)
    {
        // Fills only the bar at index, and only while index is below star. t rises by 3 per
        // second, so a bar with MaxValue 1 fills in about a third of a second and its star appears
        // once t reaches 70 percent of MaxValue. index advances when the loop ends at or past
        // MaxValue.
        if (index <= star - 1)
        {
            float start = progressbars[index].MinValue;
            float t = 0;
            while (t < progressbars[index].MaxValue)
            {
                t += Time.deltaTime * 3;
                progressbars[index].CurrentValue = start + t;
                // The shown count eases toward ActualPlatforms divided by the stars still to fill;
                // with 10 platforms, star 2 and index 0, the target is 5. Lerp clamps t, so once t
                // reaches 1 the count lands on the target.
                completedPlatforms = (int)Mathf.Lerp(completedPlatforms, GameStateController.Instance.ActualPlatforms / (float)(star - index), t);
                platformsText.text = (completedPlatforms) + "/" + LevelManager.Instance.ActualLevel.numberOfPlatfroms;
                onlinePlatformsText.text = (completedPlatforms) + "/" + LevelManager.Instance.ActualLevel.numberOfPlatfroms;
                if (t >= progressbars[index].MaxValue * 0.7f)
                {
                    stars[index].SetActive(true);
                }
                yield return null;
            }

            if (t >= progressbars[index].MaxValue)
            {
                index++;
            }
        }
    }

    public void ButtonNextLevel()
    {
        isRestartButton = false;
        // Same rule as in ButtonReload: the spend animation plays only while stored energy is
        // above zero, with a default of 5.
        if (Protection.ProtectedPlayerPrefs.GetInt("energy_" + Profile.Instance.GetPlayerData().selectedBlobId, 5) > 0)
        {
            EnergyUseVisuals();
        }

        // Disabled at once, so repeated taps do not start a second load while this one runs.
        nextButton.interactable = false;

        if(!messageSetup)
        {
            GameStateController.Instance.SaveLevelData(0, false);
            Hashtable data = new Hashtable();
            data.Add("OpenPanel", "LevelSelectorPanel");
            Messenger.Instance.SendMessageToNextScene(data);
            GameStateController.restarts = 1;
            messageSetup = true;
        }

        // Loads the following level number in the same world by the name OnOpened fetched. On
        // refusal, the button is re-enabled and the energy popup opens with isRestart false.
        if (!LevelLoader.LoadLevel(
                nextLevelName,
                LevelManager.Instance.ActualLevel.levelNumber + 1,
                LevelManager.Instance.ActualLevel.worldIndex))
        {
            nextButton.interactable = true;
            OpenEnergyPopup();
        }        
    }

    /// <summary>
    /// Reads the selected blob's stored energy, defaulting to 5, for both the label and the bar
    /// value. The bar maximum comes from that blob's recipe Energy in OwnBlobs.
    /// </summary>
    private void SetEnergy()
    {
        var value = Protection.ProtectedPlayerPrefs.GetInt("energy_" + Profile.Instance.GetPlayerData().selectedBlobId, 5);
        energytext.text = value.ToString();
        energy.MaxValue = Profile.Instance.GetPlayerData().OwnBlobs[Profile.Instance.GetPlayerData().selectedBlobId].blobRecipe.Energy;
        energy.CurrentValue = value;
    }

    /// <summary>
    /// Turns the spin button off; ShowAd turns it back on after the next win when its conditions
    /// hold.
    /// </summary>
    public void HideSpin()
    {
        spinButton.interactable = false;
    }

    protected internal override void OnWillClosed(string id)
    {
        base.OnWillClosed(id);
    }
    /// <summary>
    /// Reads GameState from messages: "win", "skip" or anything else, which counts as a loss, while
    /// a missing key counts as a win. It parks the blob at the win, skip or continue anchor and
    /// fills the level labels for campaign or online levels. The chosen branch then builds its
    /// panel.
    /// </summary>
    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        totalCandyText.text = CharacterHandler.Instance.Coins.ToString();
        bool win = false;
        bool skip = false;
         // These counters are reset on every open because the star fill carries on from index and
         // star, and Next sends its message once per open.
         index = 0;
         star = 0;
         completedPlatforms = 0;
         messageSetup = false;
        // All three campaign and online bars are zeroed and the campaign stars hidden before the
        // branch decides which ones to fill.
        for (int i = 0; i < 3; i++)
        {
            progressbars[i].CurrentValue = 0;
            onlineProgressbars[i].CurrentValue = 0;
            stars[i].SetActive(false);
        }

        if (messages.ContainsKey("GameState"))
        {
            win = messages["GameState"].ToString().Equals("win");
            skip = messages["GameState"].ToString().Equals("skip");
        }
        else
            win = true;

        if (win && !skip)
        {
            selectedBlobController.transform.SetParent(blobWinPos, false);
            selectedBlobController.transform.localPosition = Vector3.zero;
            selectedBlobController.ChangeState(UICharacterStates.Happy);
            selectedBlobController.gameObject.SetActive(true);
        }
        else if (!win & skip)
        {
            selectedBlobController.transform.SetParent(blobSkipPos, false);
            selectedBlobController.transform.localPosition = Vector3.zero;
            selectedBlobController.ChangeState(UICharacterStates.Idle);
            selectedBlobController.gameObject.SetActive(true);
        }
        else
        {
            selectedBlobController.transform.SetParent(blobContinuePos, false);
            selectedBlobController.transform.localPosition = Vector3.zero;
            selectedBlobController.ChangeState(UICharacterStates.Idle);
            selectedBlobController.gameObject.SetActive(true);
        }

        // A level number above zero selects the campaign labels, with the world name taken from
        // the last played world index in preferences. Online levels show the part of levelName
        // before the first ';' and the author.
        var levelNumber = LevelManager.Instance.ActualLevel.levelNumber;
        if (levelNumber > 0)
        {
            levelText.text = string.Format(LocalizationManager.Instance.GetString("ID_LEVEL_NUMBER"), levelNumber.ToString());
            worldText.text = LocalizationManager.Instance.GetString(ConfigDatabase.Instance.Levels[Protection.ProtectedPlayerPrefs.GetInt("lastPlayedWorld", 0)].WorldName);
            skipLevelText.text = string.Format(LocalizationManager.Instance.GetString("ID_LEVEL_NUMBER"), levelNumber.ToString());
        }

        else
        {
            onlineLevelText.text = LevelManager.Instance.ActualLevel.levelName.Split(';')[0];
            onlineLevelAuthor.text = LevelManager.Instance.ActualLevel.author;
        }
        

        continuePanel.SetActive(false);
        // Shown again after a continue offer hid them.
        mainMenuButton.SetActive(true);
        restartButton.SetActive(true);
        winPanel.SetActive(false);
        onlineWinPanel.SetActive(false);
        // winPanel was just hidden, so this also hides the energy indicator until the win branch
        // shows the panel.
        energyIndicator.SetActive(winPanel.activeSelf);
        charachter.SetActive(false);

        if (win && !skip)
        {
            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.spinnerWin);
            // All platforms give 3 stars. From 1 up to twoStarPlatformNumer gives 1, and more than
            // that but fewer than all gives 2; zero platforms leave star at 0. With a threshold of
            // 5 and 10 platforms, 10 gives 3, 3 gives 1 and 7 gives 2.
            if (GameStateController.Instance.ActualPlatforms == LevelManager.Instance.ActualLevel.numberOfPlatfroms)
            {
                star = 3;
            }
            else if (GameStateController.Instance.ActualPlatforms > 0 && GameStateController.Instance.ActualPlatforms < UIHandler.Instace.twoStarPlatformNumer + 1)
            {
                star = 1;
            }
            else if (GameStateController.Instance.ActualPlatforms > UIHandler.Instace.twoStarPlatformNumer)
            {
                star = 2;
            }
            // The win is saved as completed with the computed stars before the profile recounts
            // stars across worlds further down.
            GameStateController.Instance.SaveLevelData(star, true);
            // Positive level numbers use the campaign win panel and all others use the online one;
            // the energy indicator follows the campaign panel.
            winPanel.SetActive(levelNumber > 0);
            onlineWinPanel.SetActive(!winPanel.activeSelf);
            energyIndicator.SetActive(winPanel.activeSelf);
            skipPanel.gameObject.SetActive(false);
            StartCoroutine(ShowAd());
            string levelName = LevelManager.Instance.ActualLevel.levelName;
            // A ';' in the level name marks a rateable online level. The rate prompt shows until
            // that level's rated key is set, and the online main-menu button shows only once it
            // is. Other levels never show the prompt.
            if (levelName.Split(';').Length > 1)
            {
                rateLevel.SetActive(!Protection.ProtectedPlayerPrefs.GetBool(levelName + RateKey, false));
                onlineMainMenu.gameObject.SetActive(Protection.ProtectedPlayerPrefs.GetBool(levelName + RateKey, false));
            }
            else
            {
                rateLevel.SetActive(false);
                onlineMainMenu.gameObject.SetActive(true);
            }
            SetEnergy();

            // Stores the won level's number minus one.
            Protection.ProtectedPlayerPrefs.SetInt("LastLevelButton", levelNumber - 1);
            if (winPanel.activeInHierarchy)
            {
                // Only campaign wins record the last played level name, keyed by world index.
                Protection.ProtectedPlayerPrefs.SetString(LevelManager.Instance.ActualLevel.worldIndex + "_LastPlayedLevelName", LevelManager.Instance.ActualLevel.levelName);
            }
            platformsText.text = 0 + "/" + LevelManager.Instance.ActualLevel.numberOfPlatfroms;
            onlinePlatformsText.text = 0 + "/" + LevelManager.Instance.ActualLevel.numberOfPlatfroms;
            if(winPanel.activeInHierarchy)
            {
                // The fill starts only when at least one star was earned; otherwise every star
                // stays hidden.
                if (star != 0)
                {
                    StarProgressBarFill(progressbars, stars);
                }
                else
                {
                    for (int i = 0; i < 3; i++)
                    {
                        stars[i].SetActive(false);
                    }
                }
            }
            
            if (onlineWinPanel.activeInHierarchy)
            {
                if (star != 0)
                {
                    StarProgressBarFill(onlineProgressbars,onlineStars);
                }
                else
                {
                    for (int i = 0; i < 3; i++)
                    {
                        onlineStars[i].SetActive(false);
                    }
                }

                // Online wins move the blob to its own anchor, overriding the placement made
                // earlier.
                selectedBlobController.transform.SetParent(blobWinOnlinePos, false);
                selectedBlobController.transform.localPosition = Vector3.zero;
                selectedBlobController.ChangeState(UICharacterStates.Happy);
                selectedBlobController.gameObject.SetActive(true);
            }

            collectedCoinsText.text = GameStateController.Instance.ActualCoin.ToString();
            collectedVial1Text.text = GameStateController.Instance.vial1.ToString();
            collectedVial2Text.text = GameStateController.Instance.vial2.ToString();
            collectedVial3Text.text = GameStateController.Instance.vial3.ToString();
            collectedVial4Text.text = GameStateController.Instance.vial4.ToString();
            collectedDNA.text = GameStateController.Instance.recipeSnippets.ToString();

            // A blueprint type of 0 means the level has none. The container shows only when the
            // level has one and it was collected this run, and a collection sets "Blueprint_" plus
            // the type to 1 in preferences.
            var type = ConfigDatabase.Instance.GetBlueprintTypeByLevelNumber(LevelManager.Instance.ActualLevel.worldIndex, levelNumber);
            var hasBlueprint = type != 0;
            var blueprintWasCollected = GameStateController.Instance.blueprint > 0;
            blueprintContainer.SetActive(hasBlueprint && blueprintWasCollected);
            if (blueprintWasCollected)
            {
                Protection.ProtectedPlayerPrefs.SetInt("Blueprint_" + (int)type, 1);
            }
            if (hasBlueprint)
            {
                blueprintContainer.GetComponentInChildren<Blueprint_UI>(true).type = type;
            }



            // Hides the grandparent object of the total candy label in the win view.
            totalCandyText.transform.parent.parent.gameObject.SetActive(false);

            // Lays the buttons out with Next first, then Restart, then Main Menu, and pops them in
            // one after another.
            SetButtonOrder(new GameObject[] { nextButton.gameObject, restartButton, mainMenuButton });
            Profile.Instance.CalcualteStartsAllWorld();
            Profile.Instance.Save();
            int levelStars = 0;
            int gateIndex = 0;
            int gateStars = 0;

            // Next is decided only when the current level has a gate index and the next level
            // exists. The unlock test compares gateStars with the stars earned in the world, or
            // checks the bought-unlock preference for that gate. When locked, a disabled Next
            // shows earned over needed, such as "12/15".
            if (ConfigDatabase.Instance.GetLevelGateIndex(
                    LevelManager.Instance.ActualLevel.levelNumber,
                    LevelManager.Instance.ActualLevel.worldIndex,
                    ref gateIndex) && 

                ConfigDatabase.Instance.GetLevelData(
                    LevelManager.Instance.ActualLevel.levelNumber + 1,
                    LevelManager.Instance.ActualLevel.worldIndex,
                    ref nextLevelName,
                    ref gateStars,
                    ref levelStars))
            {
                if (gateIndex != levelStars)
                {
                    if (gateStars <= Profile.Instance.CalcualteStarts(LevelManager.Instance.ActualLevel.worldIndex) || Protection.ProtectedPlayerPrefs.GetBool("world" + LevelManager.Instance.ActualLevel.worldIndex + "_gate" + levelStars + "_unlockBuyed"))
                    {
                        nextButton.gameObject.SetActive(true);
                        nextDisableButton.gameObject.SetActive(false);
                    }
                    else
                    {
                        nextButton.gameObject.SetActive(false);
                        nextDisableButton.gameObject.SetActive(true);
                        nextGateStar.text = Profile.Instance.CalcualteStarts(LevelManager.Instance.ActualLevel.worldIndex) + "/" + gateStars;
                    }
                }
                else
                {
                    nextButton.gameObject.SetActive(true);
                    nextDisableButton.gameObject.SetActive(false);
                }
            }

            // When no next level exists in this world, the Next button, the gate star counter and
            // its backgrounds are hidden.
            if (!ConfigDatabase.Instance.GetLevelData(
                 LevelManager.Instance.ActualLevel.levelNumber + 1,
                 LevelManager.Instance.ActualLevel.worldIndex,
                 ref nextLevelName,
                 ref gateStars,
                 ref levelStars))
            {
                nextButton.gameObject.SetActive(false);
                nextGateStar.gameObject.SetActive(false);
                nextGateStarBg1.gameObject.SetActive(false);
                nextGateStarBg2.gameObject.SetActive(false);
            }
            

            // At the level-up tutorial step the hand points at the spin button; SpinTutorial later
            // moves it to Next.
            if (Profile.Instance.tutorialState == TutorailStates.levlup)
            {
                StartCoroutine(ShowTutorialHand(spinButton.gameObject));
            }
        }
        else if (!win && skip)
        {
            // The skip panel appears and the next level's name is fetched, so Next can load it;
            // the star outputs go unused.
            int skippedLevelsStars = 0;
            int skippedLevelsGateStars = 0;
            skipPanel.gameObject.SetActive(true);
            ConfigDatabase.Instance.GetLevelData(
                    LevelManager.Instance.ActualLevel.levelNumber + 1,
                    LevelManager.Instance.ActualLevel.worldIndex,
                    ref nextLevelName,
                    ref skippedLevelsGateStars,
                    ref skippedLevelsStars);

        }
        else
        {
            // A loss is saved as an uncompleted zero-star result. With no activated checkpoint the
            // red background circle shows. Otherwise the continue offer replaces the navigation
            // buttons and the countdown starts.
            GameStateController.Instance.SaveLevelData(0, false);
            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.failedResultsPanelSound);
            if (GameStateController.Instance.cpData.alreadyActivatedCheckPointIDs.Count == 0)
            {
                backgroundCircle.color = Color.red;
                backgroundCircle.gameObject.SetActive(true);

            }
            else
            {
                nextButton.gameObject.SetActive(false);
                mainMenuButton.SetActive(false);
                restartButton.SetActive(false);
                skipPanel.gameObject.SetActive(false);
                stopCorutine = StartCoroutine(CheckPointCountDown());
                continuePanel.SetActive(true);
            }
            // Shows current coins and revive tokens beside the continue offer. Among the three
            // branches, only this one calls the base OnOpened.
            coins.text = Profile.Instance.GetPlayerData().coin.ToString();
            token.text = Profile.Instance.GetPlayerData().reviveToken.ToString();
            base.OnOpened(messages);
        }
    }

    /// <summary>
    /// Waits 0.2 seconds of scaled time, then opens the tutorial popup and points it at the given
    /// object.
    /// </summary>
    IEnumerator ShowTutorialHand(GameObject go)
    {
        yield return new WaitForSeconds(0.2f);
        GuiPanelManager.Instance.OpenPopup("TutorialPopup");
        TutorialPopup.Instance.ShowTutorial(go, 1, true);
    }

    /// <summary>
    /// Locks the four navigation buttons for about two seconds around a possible interstitial ad.
    /// The ad shows only when the plugin flag allows it and the level number is above 3. Afterwards
    /// spin is re-enabled only during the level-up tutorial step or while online.
    /// </summary>
    IEnumerator ShowAd()
    {
       
        nextButton.interactable = false;
        spinButton.interactable = false;
        mainMenuButton.GetComponent<Button>().interactable = false;
        restartButton.GetComponent<Button>().interactable = false;
        
        yield return new WaitForSeconds(1);

        // Without braces, the if governs only the ShowFullscreenAd call; the second wait always
        // runs.
        if (PluginManager.interstitialShouldOpen && LevelManager.Instance.ActualLevel.levelNumber > 3)

            PluginManager.ads.ShowFullscreenAd();

        yield return new WaitForSeconds(1);

        nextButton.interactable = true;
        if(Profile.Instance.tutorialState==TutorailStates.levlup || Application.internetReachability != NetworkReachability.NotReachable)
        {
            spinButton.interactable = true;
        }
        mainMenuButton.GetComponent<Button>().interactable = true;
        restartButton.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Expects levelName in the form "name;id" and uses the part after the first ';' as the id. It
    /// appends "id,score,10*" to ratedLevels, giving "abc,4,10*" for id abc and score 4. It then
    /// marks the level rated, saves, and returns to the main menu.
    /// </summary>
    public void Rate(int rateScore)
    {
        string firebaseId = LevelManager.Instance.ActualLevel.levelName.Split(';')[1];

        string levelRating = firebaseId + "," + rateScore + ",10";
        Profile.Instance.GetPlayerData().ratedLevels += levelRating + "*";

        Protection.ProtectedPlayerPrefs.SetBool(LevelManager.Instance.ActualLevel.levelName + RateKey, true);
        rateLevel.SetActive(false);
        Profile.Instance.Save();
        ButtonMainMenu();
    }

    /// <summary>
    /// Multiplies this run's coins, vials and recipe snippets in place, then credits the profile
    /// with only the difference, since the original amount counts as already granted. With
    /// multiplier 3 and 10 coins, ActualCoin becomes 30, the profile gains 30 - 30/3 = 20, and the
    /// counter rolls from 10 to 30 over 1.5 seconds. Nonzero rows are collected for the pulse
    /// animation.
    /// </summary>
    public void MultiplyRewards(int multiplier)
    {
        List<GameObject> objects = new List<GameObject>();
        GameStateController.Instance.ActualCoin *= multiplier;
        GameStateController.Instance.vial1 *= multiplier;
        GameStateController.Instance.vial2 *= multiplier;
        GameStateController.Instance.vial3 *= multiplier;
        GameStateController.Instance.vial4 *= multiplier;
        GameStateController.Instance.recipeSnippets *= multiplier;

        // Integer division gives back the exact original amount because each value was just
        // multiplied by the same multiplier.
        Profile.Instance.GetPlayerData().coin += GameStateController.Instance.ActualCoin - (GameStateController.Instance.ActualCoin / multiplier);
        Profile.Instance.GetPlayerData().greenLiquid += GameStateController.Instance.vial1 - (GameStateController.Instance.vial1 / multiplier);
        Profile.Instance.GetPlayerData().blueLiquid += GameStateController.Instance.vial2 - (GameStateController.Instance.vial2 / multiplier);
        Profile.Instance.GetPlayerData().redLiquid += GameStateController.Instance.vial3 - (GameStateController.Instance.vial3 / multiplier);
        Profile.Instance.GetPlayerData().whiteLiquid += GameStateController.Instance.vial4 - (GameStateController.Instance.vial4 / multiplier);
        Profile.Instance.GetPlayerData().recipeSnippet += GameStateController.Instance.recipeSnippets - (GameStateController.Instance.recipeSnippets / multiplier);
        Profile.Instance.Save();
        if (GameStateController.Instance.vial1 != 0)
        {
            objects.Add(collectedVial1Text.transform.parent.gameObject);
            collectedVial1CounterText.Count(GameStateController.Instance.vial1 / multiplier, GameStateController.Instance.vial1, 1.5f);
        }
        if (GameStateController.Instance.vial2 != 0)
        {
            objects.Add(collectedVial2Text.transform.parent.gameObject);
            collectedVial2CounterText.Count(GameStateController.Instance.vial2 / multiplier, GameStateController.Instance.vial2, 1.5f);
        }
        if (GameStateController.Instance.vial3 != 0)
        {
            objects.Add(collectedVial3Text.transform.parent.gameObject);
            collectedVial3CounterText.Count(GameStateController.Instance.vial3 / multiplier, GameStateController.Instance.vial3, 1.5f);
        }
        if (GameStateController.Instance.vial4 != 0)
        {
            objects.Add(collectedVial4Text.transform.parent.gameObject);
            collectedVial4CounterText.Count(GameStateController.Instance.vial4 / multiplier, GameStateController.Instance.vial4, 1.5f);
        }
        if (GameStateController.Instance.ActualCoin != 0)
        {
            objects.Add(collectedCoinsText.transform.parent.gameObject);
            collectedCoinsCounterText.Count(GameStateController.Instance.ActualCoin / multiplier, GameStateController.Instance.ActualCoin, 1.5f);
        }
        if (GameStateController.Instance.recipeSnippets != 0)
        {
            objects.Add(collectedDNA.transform.parent.gameObject);
            collectedDnaCounterText.Count(GameStateController.Instance.recipeSnippets / multiplier, GameStateController.Instance.recipeSnippets, 1.5f);
        }
        StartCoroutine(RewardAnimationObjects(objects));
    }

    /// <summary>
    /// Pulses each row's scale from 1 up to 1.35 and back over 0.25 seconds along a half sine,
    /// peaking near 0.125 seconds. On the last frame the timer can pass the length and the sine
    /// turns slightly negative, but Vector3.Lerp clamps that to 0, leaving the scale at 1.
    /// </summary>
    IEnumerator RewardAnimationObjects(List<GameObject> objects)
    {
        float timer = 0;
        float length = 0.25f;

        while (timer <= length)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var scale = Vector3.Lerp(Vector3.one, Vector3.one * 1.35f, Mathf.Sin((timer / length) * 180 * Mathf.Deg2Rad));
                objects[i].transform.localScale = scale;
            }
            timer += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Drains the continue button background from full to empty over 5 seconds of scaled time, then
    /// calls ButtonRestart. If a continue has already set restarting, that call does nothing.
    /// </summary>
    IEnumerator CheckPointCountDown()
    {
        float continueTime = 5;
        float timer = continueTime;
        ContinueButtonBackground.fillAmount = 1;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            ContinueButtonBackground.fillAmount = timer / continueTime;
            yield return null;
        }

        ButtonRestart();
    }
    public void SelectBlob()
    {
        GuiPanelManager.Instance.OpenPopup("LevelSelectPopup");
    }

    public void Awake()
    {
        
       
    }
    #region button order

    /// <summary>
    /// Snapshots the current positions and scales of Next, Restart and Main Menu first, then
    /// assigns those slots to the array entries in order, so passing buttons in another order swaps
    /// their places. A null first entry moves the second button 100 units left of Restart's slot
    /// and the third 100 right of Main Menu's, both at Restart's height and Next's scale. Each
    /// non-null button then grows from zero with delays of 0, 0.25 and 0.5 seconds.
    /// </summary>
    public void SetButtonOrder(GameObject[] buttonArray)
    {
        var nextButtonHolder = new CustomRTHolder(nextButton.GetComponent<RectTransform>().anchoredPosition, nextButton.GetComponent<RectTransform>().localScale);
        var restartButtonHolder = new CustomRTHolder(restartButton.GetComponent<RectTransform>().anchoredPosition, restartButton.GetComponent<RectTransform>().localScale);
        var mainMenuButtonHolder = new CustomRTHolder(mainMenuButton.GetComponent<RectTransform>().anchoredPosition, mainMenuButton.GetComponent<RectTransform>().localScale);
        if (buttonArray[0] != null)
        {
            buttonArray[0].GetComponent<RectTransform>().anchoredPosition = nextButtonHolder.anchoredPosition;
            buttonArray[0].GetComponent<RectTransform>().localScale = nextButtonHolder.localScale;
        }

        //No next button
        if (buttonArray[0] == null)
        {
            buttonArray[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(restartButtonHolder.anchoredPosition.x - 100, restartButtonHolder.anchoredPosition.y);
            buttonArray[1].GetComponent<RectTransform>().localScale = nextButtonHolder.localScale;
        }
        else
        {
            buttonArray[1].GetComponent<RectTransform>().anchoredPosition = restartButtonHolder.anchoredPosition;
            buttonArray[1].GetComponent<RectTransform>().localScale = restartButtonHolder.localScale;
        }

        //No next button
        if (buttonArray[0] == null)
        {
            buttonArray[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(mainMenuButtonHolder.anchoredPosition.x + 100, restartButtonHolder.anchoredPosition.y);
            buttonArray[2].GetComponent<RectTransform>().localScale = nextButtonHolder.localScale;
        }
        else
        {
            buttonArray[2].GetComponent<RectTransform>().anchoredPosition = mainMenuButtonHolder.anchoredPosition;
            buttonArray[2].GetComponent<RectTransform>().localScale = mainMenuButtonHolder.localScale;
        }

        for (int i = 0; i < buttonArray.Length; i++)
        {
            if (buttonArray[i] != null)
            {
                var defScale = buttonArray[i].transform.localScale;
                buttonArray[i].transform.localScale = new Vector3(0, 0, 0);
                buttonArray[i].gameObject.SetActive(true);
                StartCoroutine(AnimateButton(buttonArray[i], defScale, i / 4.0f));
            }
        }
    }

    /// <summary>
    /// Grows the button from zero to its saved scale in about 0.25 seconds, since the timer gains 4
    /// per second. Lerp clamps t, so the final frame lands on defScale.
    /// </summary>
    IEnumerator AnimateButton(GameObject button, Vector3 defScale, float delay)
    {
        yield return new WaitForSeconds(delay);
        float timer = 0;
        while (timer <= 1)
        {
            timer += Time.deltaTime * 4;
            button.transform.localScale = Vector3.Lerp(new Vector3(0, 0, 0), defScale, timer);
            yield return null;
        }
    }
    /// <summary>
    /// Holds one snapshot of an anchored position and a scale, taken before any button moves, so
    /// later assignments still read the original slots.
    /// </summary>
    public class CustomRTHolder
    {
        public Vector2 anchoredPosition;
        public Vector2 localScale;

        public CustomRTHolder(Vector2 anchPos, Vector2 lScale)
        {
            anchoredPosition = anchPos;
            localScale = lScale;
        }
    }

    private RectTransform CopyRectTransform(RectTransform rt)
    {
        var newRectTransform = new RectTransform();
        newRectTransform.anchoredPosition = rt.anchoredPosition;
        newRectTransform.localScale = rt.localScale;
        return newRectTransform;
    }
    #endregion

    /// <summary>
    /// Checks once per second and turns the video continue button on once a fullscreen ad is
    /// reported available. It never turns the button off and keeps running until stopped.
    /// </summary>
    IEnumerator CheckAds()
    {
        while (true)
        {
            if (PluginManager.ads != null && PluginManager.ads.IsFullscreenAdAvailable(eAdNetwork.SuperSonic))
            {
                continueVideo.GetComponent<Button>().interactable = true;
            }

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// For each earned star, plays the gained-star sound and fills the check mark image (the first
    /// child of the first child) over 0.25 seconds. It then plays the particle system on every
    /// child of that image, so each child must carry a ParticleSystem.
    /// </summary>
    IEnumerator ActivateStarAnimation(int achievedStars)
    {
        for (int i = 0; i < achievedStars; i++)
        {
            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.gainedStarSound);
            var timer = 0.0f;
            var duration = 0.25f;
            var checkMark = stars[i].transform.GetChild(0).transform.GetChild(0).GetComponent<Image>();
            while (timer < duration)
            {
                stars[i].SetActive(true);
                timer += Time.deltaTime;
                checkMark.fillAmount = Mathf.Lerp(0.0f, 1f, timer/duration);
                yield return null;
            }
            for (int s = 0; s < checkMark.transform.childCount; s++)
            {
                checkMark.transform.GetChild(s).GetComponent<ParticleSystem>().Play(true);
            }
        }
    }

    /// <summary>
    /// Opens the energy popup with the button that triggered it and the selected blob id as the
    /// glass index.
    /// </summary>
    private void OpenEnergyPopup()
    {
        var parametersPopup = new Dictionary<object, object>();
        parametersPopup.Add("isRestart", isRestartButton);
        parametersPopup.Add("glassIndex", Profile.Instance.GetPlayerData().selectedBlobId);
        GuiPanelManager.Instance.OpenPopup("Energy Popup", parametersPopup);
    }
}
