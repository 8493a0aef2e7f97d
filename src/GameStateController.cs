using QRCode;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class CheckPointData {
    /// <summary>
    /// When CheckPoint is reached and saved, plattform counter is set bacl to this number
    /// </summary>
    public int numberOfplatforms = 0;
    /// <summary>
    /// When CheckPoint is reached and saved, candy counter is set bacl to this number
    /// </summary>
    public int numberOfCandies = 0;
    public int DNA = 0;
    /// <summary>
    /// Green Liquid in newer levels
    /// </summary>
    public int vial1 = 0;
    /// <summary>
    /// Blue Liquid in newer levels
    /// </summary>
    public int vial2 = 0;
    /// <summary>
    /// Red Liquid in newer levels
    /// </summary>
    public int vial3 = 0;
    /// <summary>
    /// White Liquid in newer levels
    /// </summary>
    public int vial4 = 0;
    public List<int> alreadyActivatedCheckPointIDs = new List<int>();
    /// <summary>
    /// When CheckPoint is reached and saved, all released Npcs are Added to this list
    /// So they are released after restart from checkpoint
    /// </summary>
    public List<int> alreadyReleasedCharacterIDs = new List<int>();
    /// <summary>
    /// Needed for the 7. levelsection to detect which switchable laser beam needs to get switched after checkpoint near switch utility was reached
    /// </summary>
    public List<int> switchedLaserTraps = new List<int>();

    public int checkPointID = 0;
    public bool isInversedCheckPoint = false;
    public float levelTimeWhenDiscovered;
    public bool videoRestart;
}

public class GameStateController : MonoBehaviour {
    private static GameStateController instance;
    public static GameStateController Instance
    {
        get
        {
            if (instance == null) instance = GameObject.FindObjectOfType<GameStateController>();
            return instance;
        }
    }

    #region Events
    /// <summary>
    /// Called when light speed power-up was picked-up
    /// </summary>
    public Action<bool> OnLightSpeedPickUp = delegate { };
    /// <summary>
    /// Called when Jet pack flight power-up was picked-up
    /// </summary>
    public Action<bool> OnJetPackPickUp = delegate { };
    /// <summary>
    /// Called when mirror power-up was picked-up
    /// </summary>
    public Action OnMirrorPickUp = delegate { };
    /// <summary>
    /// Called when game is starting
    /// </summary>
    public Action OnGameStarting = delegate { };
    /// <summary>
    /// Called when the boosts are introduced (in editor)
    /// </summary>
    public Action OnTryUpdate = delegate { };
    /// <summary>
    /// Called when game is ended
    /// </summary>
    public Action<bool> OnGameEnding = delegate { };
    /// <summary>
    /// Informes a nearby population that the leader of the current one died at X
    /// </summary>
    public Action<float> OnLeaderDiedAtX = delegate { };
    /// <summary>
    /// Called everytime population changes
    /// </summary>
    public Action<float> OnPopulationChange = delegate { };
    /// <summary>
    /// Called  everytime the number of coins changes
    /// </summary>
    public Action<float> OnCandyChange = delegate { };
    /// <summary>
    /// Called when a boost is collected for the first time (in editor)
    /// </summary>
    public Action OnIntroducedBoosts = delegate { };
    /// <summary>
    /// OnGamePaused(true) for pause event, OnGamePaused(false) for resume event.
    /// </summary>
    public Action<bool> OnGamePaused = delegate { };

    #endregion

    #region CrowdManager
    /// <summary>
    /// Internal multiplier for the character speed
    /// </summary>
    public float characterSpeedMultiplier = 1f;
    #endregion

    public GameObject lastMirrorPickUpObject;

    /// <summary>
    /// If the level is started from checkpoint this is true, if the level is started with initial profile, its false
    /// </summary>
    public bool startedFromCheckPoint = false;

    public float levelStartTime;
    private bool reported = false;

    #region LevelEditor
    public Material lineRouteMaterial;
    #endregion

    #region Persistetn data for Candynchen inside the gameStateController
    /// <summary>
    /// Number of platform used by the character in this level
    /// </summary>
    public int ActualPlatforms = 0;
    /// <summary>
    /// Number of coins collected in this level
    /// </summary>
    public int ActualCoin = 0;

    public int vial1 = 0;
    public int vial2 = 0;
    public int vial3 = 0;
    public int vial4 = 0;
    public int recipeSnippets = 0;
    public int blueprint = 0;
    #endregion

    public bool isTutorialGame;

    #region CheckPointData
    /// <summary>
    /// Holds only these checkpointIDs which are already reached and therfore are activated in the general checkpoint list "CheckPoint.checkPoints".
    /// So while restarting it is easy to activate this checkpoints.
    /// </summary>
    public List<int> activatedCheckPointIDs = new List<int>();

    public CheckPointData cpData = new CheckPointData();

    public List<int> alreadyReleasedCharIDs = new List<int>();

    /// <summary>
    /// Needed for the 7. levelsection to detect which switchable laser beam needs to get switched after checkpoint near switch utility was reached
    /// </summary>
    public List<int> laserTrapsNeedsToSwitched = new List<int>();
    #endregion


    private Vector3[] drawnCoordiantes = new Vector3[0];
    public GameObject[] releasableCharacters = new GameObject[0];
    public GameObject[] candiesToRemove = new GameObject[0];

    #region ProgressInformationToSave

    public static int restarts = 1;
    public int currentDie = 5;
    #endregion

    private void Awake() {
        // Set Timescale
        Profile.Instance.TimeScaler (1);

        OnGamePaused += (bool pause) => currentGameState = pause ? GameState.GamePaused : GameState.GameStarted;
        currentGameState = GameState.None;
    }

    void Start() {
        Shader.WarmupAllShaders();
    }

    void OnCheckPointNotification(CheckPointData data) {
        InitializeLevelFromCheckPoint(data);
    }

    public void StartFromCheckPoint(CheckPointData cpDat) {
        startedFromCheckPoint = true;
        CheckPoint cp = CheckPoint.checkPoints[cpDat.checkPointID];
        CharacterHandler.Instance.spawnPosition.transform.position = cp.spawnPoint.position;
        CharacterHandler.Instance.startWithInversedDirection = cpDat.isInversedCheckPoint;
    }

    /// <summary>
    /// Restores state from a checkpoint: activates reached checkpoints, moves the camera to the
    /// spawn point and resets counters to the saved values.
    /// </summary>
    private void InitializeLevelFromCheckPoint(CheckPointData cpDat) {
        startedFromCheckPoint = true;
        // This assigns the same list object as cpDat, not a copy, so changes to one show in the
        // other.
        activatedCheckPointIDs = cpDat.alreadyActivatedCheckPointIDs;
        for (int i = 0; i < cpDat.alreadyActivatedCheckPointIDs.Count; i++) {
            CheckPoint.checkPoints[cpDat.alreadyActivatedCheckPointIDs[i]].SetActive(true);
        }

        OnCandyChange.Invoke(CharacterHandler.Instance.Coins);

        // Shifts the start time back by the time already played, e.g. start 50 and discovered at
        // 20 gives 30.
        levelStartTime -= cpDat.levelTimeWhenDiscovered;

        // Set Character to position
        CheckPoint cp = CheckPoint.checkPoints[cpDat.checkPointID];
        Camera.main.transform.position = new Vector3( cp.spawnPoint.position.x, cp.spawnPoint.position.y, Camera.main.transform.position.z );

        ActualPlatforms = cpDat.numberOfplatforms;
        CharacterHandler.Instance.Coins = cpDat.numberOfCandies;
        cpData = cpDat;
    }

    /// <summary>
    /// Keeps only the best star count per level; a lower or equal result never overwrites the
    /// stored value.
    /// </summary>
    public void SaveMyLevelData(int starNumber = 0) {
        StarNum = starNumber;

        string currentLevel = LevelManager.Instance.ActualLevel.levelName;

        int starsOnLevel = Protection.ProtectedPlayerPrefs.GetInt(currentLevel + "_stars", 0);

        if (starsOnLevel < starNumber) {
            Protection.ProtectedPlayerPrefs.SetInt(currentLevel + "_stars", starNumber);
        }
        Profile.Instance.Save(false);
    }

    SceneMode _mode;
    int StarNum;
    /// <summary>
    /// On a win, records platforms, best stars and 100 percent and adds the collected items to the
    /// profile; on a loss only the best percent is kept.
    /// </summary>
    public void SaveLevelData(int starNumber = 0, bool win = false) {
        StarNum = starNumber;

        string currentLevel = LevelManager.Instance.ActualLevel.levelName;
        if (win) {
            Protection.ProtectedPlayerPrefs.SetInt(currentLevel + "_platforms", Instance.ActualPlatforms);

            int starsOnLevel = Protection.ProtectedPlayerPrefs.GetInt(currentLevel + "_stars", 0);
            if (starsOnLevel < starNumber) {
                Protection.ProtectedPlayerPrefs.SetInt(currentLevel + "_stars", starNumber);

                // Negative level numbers add only the star improvement to the daily count, e.g.
                // stored 1 and new 3 adds 2.
                if (LevelManager.Instance.ActualLevel.levelNumber < 0) {
                    int diff = starNumber - starsOnLevel;
                    Profile.Instance.GetPlayerData().dailyPurplestar += diff;
                }
            }

            Protection.ProtectedPlayerPrefs.SetInt(currentLevel + "_percent", 100);
            // These additions run on every win, so each call adds the level's items again; call
            // once per finished level.
            Profile.Instance.GetPlayerData().coin += ActualCoin;
            Profile.Instance.GetPlayerData().greenLiquid += vial1;
            Profile.Instance.GetPlayerData().blueLiquid += vial2;
            Profile.Instance.GetPlayerData().redLiquid += vial3;
            Profile.Instance.GetPlayerData().whiteLiquid += vial4;
            Profile.Instance.GetPlayerData().recipeSnippet += recipeSnippets;
            if (recipeSnippets > 0) {
                Protection.ProtectedPlayerPrefs.SetBool(currentLevel + "_DNA_Collected", true);
            }
            if (blueprint > 0) {
                Protection.ProtectedPlayerPrefs.SetBool(currentLevel + "_Blueprint_Collected", true);
            }
            Profile.Instance.Save(false);
        } else {
            // Takes the max so a worse attempt never lowers the saved percent.
            Protection.ProtectedPlayerPrefs.SetInt(currentLevel + "_percent", Mathf.Max(percent, Protection.ProtectedPlayerPrefs.GetInt(currentLevel + "_percent", 0)));
        }
    }

    /// <summary>
    /// Clears per-run counters; call before a new run or the totals carry over into the next
    /// SaveLevelData.
    /// </summary>
    public void RestartValues() {
        ActualPlatforms = 0;
        ActualCoin = 0;
        vial1 = 0;
        vial2 = 0;
        vial3 = 0;
        vial4 = 0;
        blueprint = 0;
        recipeSnippets = 0;
        UIHandler.Instace.UpdateTexts();
    }

    void OnEnable() {
        OnLightSpeedPickUp += LightSpeed;
        OnGameEnding += GameEnding;
        OnGameStarting += GameStarting;
    }

    /// <summary>
    /// Marks the game ended and sends two level-end analytics events; the "try" value counts the
    /// increments made in GameStarting.
    /// </summary>
    void GameEnding(bool win) {
        currentGameState = GameState.GameEnded;

        bool isOnlineLevel = LevelManager.Instance.ActualLevel.backPanel.Contains("OnlineLevels");

        System.Collections.Generic.Dictionary<string, object> dic = new System.Collections.Generic.Dictionary<string, object>();
        var levelName = LevelManager.Instance.ActualLevel.levelName;
        dic.Add("level", LevelManager.Instance.ActualLevel.levelNumber.ToString() );
        dic.Add("levelName", levelName);
        dic.Add("try", Protection.ProtectedPlayerPrefs.GetInt(levelName + "_try", 0) );
        dic.Add("success", win);
        dic.Add("percent", percent);

        if (isOnlineLevel) {
            AnalyticsManager.LogEvent("onlineLevelFinished", dic);
        } else {
            AnalyticsManager.LogEvent("levelFinished", dic);
        }


        Dictionary<string, object> trakingparam = new Dictionary<string, object>();
        var star = Protection.ProtectedPlayerPrefs.GetInt(LevelManager.Instance.ActualLevel.levelName + "_stars", 0);
        trakingparam.Add("ectype_type", isOnlineLevel ? "线上关卡" : "普通关卡");
        trakingparam.Add("ectype_id", LevelManager.Instance.ActualLevel.levelNumber);
        trakingparam.Add("result", win ? "success" : "fail");
        trakingparam.Add("score", StarNum);
        // The time played since levelStartTime; after a checkpoint restart that start has already
        // been moved back by the time played before it.
        trakingparam.Add("duration", (int)(Time.timeSinceLevelLoad - levelStartTime));
        trakingparam.Add("kill_num", 0);
        trakingparam.Add("passed", star > 0 ? "yes" : "no");
        RenvevoUtil.GetInstance().TEALogEvent("gt_end_play", trakingparam);
    }

    void GameStarting() {
        if (TransitionEffectHandler.Instance) {
            TransitionEffectHandler.Instance.Hide();
        }

        // Only Play mode counts a try, so editor test runs leave the try counter unchanged.
        if (instance.SceneMode == SceneMode.Play) {
            string lvStr = LevelManager.Instance.ActualLevel.levelName;
            Protection.ProtectedPlayerPrefs.SetInt(lvStr + "_try", Protection.ProtectedPlayerPrefs.GetInt(lvStr + "_try", 0) + 1);
        }
        currentGameState = GameState.GameStarted;
    }

    void LightSpeed(bool entering) {
        if (entering) {
            StartCoroutine(LerpSpeedTo(0.5f));
        } else {
            StartCoroutine(LerpSpeedTo(0.2f));
        }
    }

    /// <summary>
    /// Eases the speed multiplier to the target over about one second of scaled time; a second
    /// coroutine started meanwhile runs alongside and both write the value.
    /// </summary>
    IEnumerator LerpSpeedTo(float amount) {
        float timer = 0;
        float oldValue = characterSpeedMultiplier;
        while (timer <= 1) {
            timer += Time.deltaTime;
            characterSpeedMultiplier = Mathf.Lerp(oldValue, amount, timer);
            yield return null;
        }
    }

    public Action<int> MultiplyRewards = delegate { };

    /// <summary>
    /// Gets the scene mode.
    /// </summary>
    /// <value>The scene mode.</value>
    public SceneMode SceneMode {
        get {
            return _mode;
        }
        // Entering Edit clears splatter, creates the level editor canvas if missing and hides the
        // game GUI; any other mode restarts the character and shows the GUI again.
        set {
            _mode = value;
            if (_mode == SceneMode.Edit) {
                SplatterHandler.Instance.DistroyAllSplatter();

                if (LevelCanvas.Instance == null) {
                    Instantiate(Resources.Load<GameObject>("LevelEditor"), LevelManager.Instance.transform.parent);
                }
                LevelCanvas.Instance.SetActive(true);
                ALLETOR.GuiManager.GuiPanelManager.Instance.gameObject.SetActive(false);
            } else {
                CharacterHandler.Instance.RestartCharacter();

                if (LevelCanvas.Instance != null) {
                    LevelCanvas.Instance.SetActive(false);
                }

                ALLETOR.GuiManager.GuiPanelManager.Instance.gameObject.SetActive(true);
            }
        }
    }

    public Transform SpawnPoint;
    public GameState currentGameState;
    public int percent;
    int bestPercent;
}
