/*
 * Drives the in-game HUD panel through a play session. Opening the panel rebuilds its pool of tap
 * indicators and restores the music volume. Enabling it subscribes to the game start and end
 * events. The start event sets up the progress bar, and Update then moves that bar with the
 * character's x position. The end event either scores a test run and returns to edit mode, or
 * shows results after a delay, which may lead to the results panel or to Restart. The `gameEnd`
 * flag is set when a game ends and cleared by Restart and OnEnable, and it blocks the pause button
 * in between.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;

public class IngamePanelController : DashGuiPanel
{
    public GameObject startButton;
    public GameObject shopButton;

    public GameObject pauseButton;

    public TapIndicator tapIndicator;

    /// <summary>
    /// Holds the indicators created in OnOpened, which destroys and refills this list on every open
    /// so they never pile up.
    /// </summary>
    private List<TapIndicator> pooledTapIndicators = new List<TapIndicator>();

    private int numberOfPooledTapIndicators = 5;

    private float pausedTimeScale = 1f;

    [SerializeField]
    private ProgressBar levelPercent;

    private CharacterMover character;

    public GameObject continueBoostButton;

    private bool gameEnd;


    /// <summary>
    /// Saves level data with 0 before leaving. It then queues a message so the next scene opens
    /// LevelSelectorPanel, and stops the background loop so it doesn't play on into the main menu.
    /// </summary>
    public void BackButton()
    {
        GameStateController.Instance.SaveLevelData(0);
        Hashtable hashtable = new Hashtable();
        hashtable.Add("OpenPanel", "LevelSelectorPanel");
        ALLETOR.Messenger.Messenger.Instance.SendMessageToNextScene(hashtable);
        SoundManager.Instance.DestroyLoop("BackgroundMusic");
        TransitionEffectHandler.LoadSceneWithTransition("mainMenu");
    }

    /// <summary>
    /// Switches back to edit mode, destroys any spawned character and clears the handler's
    /// reference, so nothing is left pointing at a destroyed object.
    /// </summary>
    public void BackToEdit()
    {
        GameStateController.Instance.SceneMode = SceneMode.Edit;
        if (CharacterHandler.Instance.ActualCharacter)
        {
            UnityEngine.Object.Destroy(CharacterHandler.Instance.ActualCharacter.gameObject);
            CharacterHandler.Instance.ActualCharacter = null;
        }
        GameStateController.Instance.RestartValues();
    }

    /// <summary>
    /// The subscriptions here are removed in OnDisable, so a disabled panel gets no game events and
    /// is not subscribed twice when it is enabled again.
    /// </summary>
    private void OnEnable()
    {
        GameStateController.Instance.OnGameEnding += OnGameEnding;
        GameStateController.Instance.OnGameStarting += GameStarting;
        gameEnd = false;
        Camera.main.GetComponent<CameraFollowTarget>().cameraState = CameraFollowTarget.CameraStates.Following;
    }

    private void Tap()
    {
    }


    private void OnDisable()
    {
        GameStateController.Instance.OnGameEnding -= OnGameEnding;
        GameStateController.Instance.OnGameStarting -= GameStarting;
    }


    /// <summary>
    /// Both animation overrides report the animation as finished at once, so this panel opens and
    /// closes with no transition.
    /// </summary>
    protected override void StartClosedAnimation()
    {
        onAnmationEnded();
    }

    protected override void StartOpenedAnimation()
    {
        onAnmationEnded();
    }

    private IEnumerator ShowInterstitial()
    {
        yield return new WaitForSeconds(0.5f);
        if (PluginManager.ads != null && PluginManager.ads.IsFullscreenAdAvailable(eAdNetwork.SuperSonic))
        {
            PluginManager.ads.ShowFullscreenAd();
        }
    }

    private void GameStarting()
    {
        ProgressBarInit();
    }

    /// <summary>
    /// Marks the game as ended, which stops PauseButton from opening the pause panel until Restart
    /// or OnEnable clears the flag.
    /// </summary>
    private void OnGameEnding(bool win)
    {
        Dictionary<object, object> dictionary = new Dictionary<object, object>();
        dictionary.Add("GameState", win ? "win" : "lose");
        gameEnd = true;

        // In test mode the run is scored for the level editor instead of showing results.
        if (GameStateController.Instance.SceneMode == SceneMode.Test)
        {
            // Stars come from the platform count. With 8 platforms in the level and
            // twoStarPlatformNumer at 5, a count of 8 gives 3, a count of 6 gives 2, and 3 gives
            // 1. A count of 0 matches no branch and stays at 0. The equality check comes first, so
            // a full count always scores 3.
            int stars = 0;
            if (GameStateController.Instance.ActualPlatforms == LevelManager.Instance.ActualLevel.numberOfPlatfroms)
            {
                stars = 3;
            }
            else if (GameStateController.Instance.ActualPlatforms > 0 && GameStateController.Instance.ActualPlatforms < UIHandler.Instace.twoStarPlatformNumer + 1)
            {
                stars = 1;
            }
            else if (GameStateController.Instance.ActualPlatforms > UIHandler.Instace.twoStarPlatformNumer)
            {
                stars = 2;
            }

            // Only a three-star test run marks the level as validated.
            // LevelDescriptionPanelController reads this same "_Validated" key to allow sharing
            // and playing the level.
            if (stars == 3)
            {
                Protection.ProtectedPlayerPrefs.SetBool(LevelManager.Instance.ActualLevel.levelName + "_Validated", true);
                Profile.Instance.Save(false);
            }
            GameStateController.Instance.SaveMyLevelData(stars);
            GameStateController.Instance.RestartValues();
            GameStateController.Instance.SceneMode = SceneMode.Edit;
        }
        else
        {
            ShowResults(win);
        }
    }

    public void ShowResults(bool win)
    {
        StartCoroutine(ShowResuts(0.3f, win));
    }

    /// <summary>
    /// Saves the profile before waiting, then picks the outcome. A win, or a loss after any
    /// checkpoint was activated, opens the results panel with the music lowered. A loss with
    /// currentDie above zero, or with tutorialState at 0, restarts through the transition.
    /// Otherwise, if the gate check passes, the results panel opens in "skip" mode, and all other
    /// cases restart.
    /// </summary>
    private IEnumerator ShowResuts(float delay, bool win)
    {
        Profile.Instance.Save(false);
        yield return new WaitForSeconds(delay);
        if (win || GameStateController.Instance.cpData.alreadyActivatedCheckPointIDs.Count != 0)
        {
            SoundManager.Instance.GetAudiosource("BackgroundMusic").volume = 0.3f;
            GuiPanelManager.Instance.OpenPanel("Results Panel", CreateDictFromWinBoolean(win));

        }
        else if (GameStateController.Instance.currentDie > 0 || Profile.Instance.tutorialState == 0)
        {
            TransitionEffectHandler.Instance.Show(Restart);

        }
        else if (ConfigDatabase.Instance.CheckNextGate(LevelManager.Instance.ActualLevel.levelNumber, LevelManager.Instance.ActualLevel.levelNumber + 1, LevelManager.Instance.ActualLevel.worldIndex))
        {
            Dictionary<object, object> dictionary = new Dictionary<object, object>();
            dictionary.Add("GameState", "skip");
            
                GuiPanelManager.Instance.OpenPanel("Results Panel", dictionary);
                // Raising currentDie above zero sends later losses into the restart branch for as
                // long as the value stays positive.
                GameStateController.Instance.currentDie = 10;


        }
        else
        {
            TransitionEffectHandler.Instance.Show(Restart);
        }
    }

    private Dictionary<object, object> CreateDictFromWinBoolean(bool win)
    {
        Dictionary<object, object> dictionary = new Dictionary<object, object>();
        dictionary.Add("GameState", win ? "win" : "lose");
        return dictionary;
    }

    /// <summary>
    /// Resets state, character, camera and level, then starts play again. Clearing the activated
    /// checkpoints afterwards matters, because ShowResuts treats any remaining checkpoint as a
    /// reason to open the results panel.
    /// </summary>
    public void Restart()
    {
        GameStateController.Instance.RestartValues();
        GameStateController.Instance.OnPopulationChange(GameStateController.Instance.ActualPlatforms);
        Camera.main.GetComponent<CameraFollowTarget>().cameraState = CameraFollowTarget.CameraStates.Following;
        CharacterHandler.Instance.RestartCharacter();
        GameStateController.Instance.SaveLevelData(0);
        LevelManager.Instance.RestartLevel(false);

        CharacterHandler.Instance.StartGame();

        GameStateController.Instance.cpData.alreadyActivatedCheckPointIDs.Clear();
        gameEnd = false;
    }

    public void BuyHelme() {
        CharacterHandler.Instance.ActualCharacter.GetComponent<CharacterMover>().wearingHelmet = true;
    }

    /// <summary>
    /// On levels above 1, pausing the app opens the pause panel. On level 1 and below, the current
    /// time scale is stored and time is frozen, and the stored value is restored on resume.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (GameStateController.Instance.currentGameState == GameState.InGame)
        {
            int levelNumber = LevelManager.Instance.ActualLevel.levelNumber;
            if (paused && levelNumber > 1)
            {
                GuiPanelManager.Instance.OpenPanel("Pause Panel", null);
            }

            if (levelNumber <= 1)
            {
                if (paused)
                {
                    pausedTimeScale = Time.timeScale;
                    Profile.Instance.TimeScaler(0f);
                }
                else
                {
                    Profile.Instance.TimeScaler(pausedTimeScale);
                }
            }
        }
    }

    public void PauseButton()
    {
        if (!gameEnd) GuiPanelManager.Instance.OpenPanel("Pause Panel", null);
    }

    public void Invincible()
    {
        PluginManager.invincible = !PluginManager.invincible;
    }

    protected internal override void OnOpened(Dictionary<object, object> messages)
    {
        base.OnOpened(messages);

        // Destroys the indicators left from the last open before creating
        // numberOfPooledTapIndicators new ones as children of this panel.
        foreach (TapIndicator item in pooledTapIndicators)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }

        pooledTapIndicators.Clear();
        for (int i = 0; i < numberOfPooledTapIndicators; i++)
        {
            TapIndicator indicator = Instantiate(tapIndicator, transform);
            pooledTapIndicators.Add(indicator);
        }

        // A "GameState" message makes opening the panel act as a game end, and only the exact
        // value "win" counts as a win.
        if (messages != null && messages.ContainsKey("GameState"))
        {
            OnGameEnding(messages["GameState"].ToString().Equals("win"));
        }

        AudioSource audiosource = SoundManager.Instance.GetAudiosource("BackgroundMusic");
        if (audiosource)
        {
            // Brings the music back to full volume after ShowResuts lowered it to 0.3.
            audiosource.volume = 1f;
        }
    }

    /// <summary>
    /// Markers are placed as fractions of the final point's x. For example, with the final point at
    /// x 200, a checkpoint at x 50 gets a marker at 0.25. Update later feeds the character's raw x
    /// into the same scale.
    /// </summary>
    public void ProgressBarInit()
    {


        levelPercent.MaxValue = LevelManager.Instance.FinalPoint.transform.position.x;
        float[] markerPositions = new float[CheckPoint.checkPoints.Count];
        for (int i = 0;i < CheckPoint.checkPoints.Count;i++)
        {
            markerPositions[i] = CheckPoint.checkPoints[i].transform.position.x/ levelPercent.MaxValue;
        }
        levelPercent.CreateMarkers(markerPositions);


    }

    private void Start()
    {
        // In Play mode the game starts as soon as the panel starts, with no extra user action.
        if (GameStateController.Instance.SceneMode == SceneMode.Play)
        {
            CharacterHandler.Instance.StartGame();
        }
    }

	private void Update()
    {
        if (CharacterHandler.Instance.ActualCharacter)
        {
            levelPercent.CurrentValue = CharacterHandler.Instance.ActualCharacter.transform.position.x;
        }
    }
}
