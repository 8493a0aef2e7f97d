/*
 * Runs the in-level HUD: counters, level and world titles, try count, tutorial hints and three
 * star progress bars. OnEnable subscribes to GameStateController's population, game-start and try
 * events. Start fills the titles, and GameStart splits the level's platform count into the star
 * thresholds that UpdatePopulationText fills as platforms are gained. Other code reaches it
 * through Instace, which Awake sets.
 */
using System.Collections;
using Protection;
using UnityEngine;
using UnityEngine.UI;

public class UIHandler : MonoBehaviour
{
    public Text tapToStart;
    /// <summary>
    /// Never read.
    /// </summary>
    float tapToStarTargetAlpha;

    public Text actualPopulation;
    public Text actualCoin;
    public Text actualDNA;
    public Text actualVial1;
    public Text actualVial2;
    public Text actualVial3;
    public Text actualVial4;
    public Text worldText;
    public Text levelText;
    public Text tryText;
    public GameObject pauseButton;
    public GameObject backButton;
    [SerializeField] ProgressBar star1Progress;
    [SerializeField] ProgressBar star2Progress;
    [SerializeField] ProgressBar star3Progress;
    [SerializeField] Image star1;
    [SerializeField] Image star2;
    [SerializeField] Image star3;
    [SerializeField] GameObject TutorialTap;
    [SerializeField] GameObject TutorialHold;

    /// <summary>
    /// Set in Awake with no search fallback, so Instace is null until this object has woken.
    /// </summary>
    private static UIHandler instace;

    public static UIHandler Instace
    {
        get
        {
            return instace;
        }
    }

    void OnEnable()
    {
        // Runs before GameStart sets the thresholds, which are still zero here; GameStart then
        // greys the stars again and clears their progress.
        UpdatePopulationText(GameStateController.Instance.ActualPlatforms);
        GameStateController.Instance.OnPopulationChange += UpdatePopulationText;
        GameStateController.Instance.OnGameStarting += GameStart;
        GameStateController.Instance.OnTryUpdate += UpdateTryText;
        tapToStart.gameObject.SetActive(false);
        // In Test mode a back button replaces the pause button; Start may hide the pause button
        // again.
        if (GameStateController.Instance.SceneMode == SceneMode.Test)
        {
            pauseButton.SetActive(false);
            backButton.SetActive(true);
        }
        else
        {
            pauseButton.SetActive(true);
            backButton.SetActive(false);
        }
    }

    public void ShowTutorial(bool tap)
    {
        if (tap)
            TutorialTap.SetActive(true);
        else TutorialHold.SetActive(true);
    }

    public void HideTutorial()
    {
        TutorialTap.SetActive(false);
        TutorialHold.SetActive(false);
    }

    void Awake()
    {
        instace = this;
    }

    public int twoStarPlatformNumer;
    int threeStarPlatfromNumber;

    // Start is called before the first frame update
    void Start()
    {
        int actualWorld = LevelManager.Instance.ActualLevel.worldIndex;
        int actualLevelNumber = LevelManager.Instance.ActualLevel.levelNumber;
        // The first two levels of world 0 and Test mode get no pause button.
        if ((actualLevelNumber == 1 && actualWorld == 0) || (actualLevelNumber == 2 && actualWorld == 0) || GameStateController.Instance.SceneMode == SceneMode.Test)
        {
            pauseButton.SetActive(false);
        }
        else
        {
            pauseButton.SetActive(true);
        }

        // A level number of -1 shows the level name up to its first ';' and hides the world title.
        if (actualLevelNumber == -1)
        {
            levelText.text = LevelManager.Instance.ActualLevel.levelName.Split(';')[0];
            worldText.text = "";
            worldText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            levelText.text = string.Format(LocalizationManager.Instance.GetString("ID_LEVEL_NUMBER"), actualLevelNumber.ToString());
            // The world title comes from the last played world stored in prefs (0 when unset), not
            // from worldIndex.
            worldText.text = LocalizationManager.Instance.GetString(ConfigDatabase.Instance.Levels[ProtectedPlayerPrefs.GetInt("lastPlayedWorld", 0)].WorldName);
        }
        UpdateTryText();
        UpdateTexts();
    }

    void GameStart()
    {
        tapToStart.gameObject.SetActive(false);
        // Star 1 covers the first platform, star 2 the next twoStarPlatformNumer and star 3 the
        // rest. Example: 9 platforms give ceil(8 x 0.75) = 6 and 9 - 6 - 1 = 2; 5 give 3 and 1;
        // exactly 3 are set to 1 and 1.
        if (LevelManager.Instance.ActualLevel.numberOfPlatfroms == 3)
        {
            twoStarPlatformNumer = 1;
            threeStarPlatfromNumber = 1;
        }
        else
        {
            twoStarPlatformNumer = Mathf.CeilToInt((LevelManager.Instance.ActualLevel.numberOfPlatfroms - 1) * 0.75f);
            threeStarPlatfromNumber = LevelManager.Instance.ActualLevel.numberOfPlatfroms - twoStarPlatformNumer - 1;
        }
        star1Progress.MaxValue = 1;
        star2Progress.MaxValue = twoStarPlatformNumer;
        star3Progress.MaxValue = threeStarPlatfromNumber;
        star1.color = Color.gray;
        star2.color = Color.gray;
        star3.color = Color.gray;

        star1Progress.CurrentValue = 0;
        star2Progress.CurrentValue = 0;
        star3Progress.CurrentValue = 0;

        if (GameStateController.Instance.SceneMode == SceneMode.Play)
        {
            // Titles are hidden only in Play mode; other modes keep them as they are.
            StartCoroutine(HideHeaderText());
        }
    }

    void UpdatePopulationText(float population)
    {
        actualPopulation.text = population.ToString();
        // Star 1 fills and takes its colour once, at the first platform: yellow for numbered
        // levels, magenta otherwise.
        if (population >= 1 && star1Progress.CurrentValue < 1)
        {
            star1Progress.CurrentValue = 1;
            star1.color = LevelManager.Instance.ActualLevel.levelNumber > 0 ? Color.yellow : Color.magenta;
        }

        // Star 2 shows population - 1 up to its maximum, and the else branch colours it on a later
        // call, after the bar is already full. Example with a threshold of 6: population 7 fills
        // it and population 8 colours it.
        if (population > 1 && star2Progress.CurrentValue < twoStarPlatformNumer)
        {
            if (population - 1 > twoStarPlatformNumer)
            {
                star2Progress.CurrentValue = twoStarPlatformNumer;
            }
            else
            {
                star2Progress.CurrentValue = population - 1;
            }
        }
        else if (star2Progress.CurrentValue == twoStarPlatformNumer)
        {
            star2.color = LevelManager.Instance.ActualLevel.levelNumber > 0 ? Color.yellow : Color.magenta;
        }

        // Star 3 shows the platforms beyond the first twoStarPlatformNumer + 1: with thresholds 6
        // and 2, population 8 gives 1 and 9 gives 2.
        if (population - twoStarPlatformNumer - 1 <= threeStarPlatfromNumber && population > twoStarPlatformNumer)
        {
            star3Progress.CurrentValue = population - (twoStarPlatformNumer + 1);
        }

        if (population == LevelManager.Instance.ActualLevel.numberOfPlatfroms)
        {
            star3.color = LevelManager.Instance.ActualLevel.levelNumber > 0 ? Color.yellow : Color.magenta;
        }
        // With 4 platforms the thresholds are ceil(2.25) = 3 and 0, so star 3's bar has a maximum
        // of 0; this sets the maximum to 1 and fills the bar at population 4.
        if (LevelManager.Instance.ActualLevel.numberOfPlatfroms == 4 && population == 4)
        {
            star3.color = LevelManager.Instance.ActualLevel.levelNumber > 0 ? Color.yellow : Color.magenta;
            star3Progress.MaxValue = 1;
            star3Progress.CurrentValue = 1;
        }
    }
    void UpdateTryText()
    {
        try
        {
            // The try count is stored per level name with the suffix "_try" and reads as 1 when
            // unset; any exception while reading is caught and logged.
            int tryCount = ProtectedPlayerPrefs.GetInt(LevelManager.Instance.ActualLevel.levelName + "_try", 1);
            tryText.text = string.Format("重试{0}次", tryCount);
        }
        catch
        {
            Debug.LogError("Nincs felvéve a pálya");
        }
    }

    /// <summary>
    /// Public so other code can refresh the vial, coin and DNA counters after a change.
    /// </summary>
    public void UpdateTexts()
    {
        actualVial1.text = GameStateController.Instance.vial1.ToString();
        actualVial2.text = GameStateController.Instance.vial2.ToString();
        actualVial3.text = GameStateController.Instance.vial3.ToString();
        actualVial4.text = GameStateController.Instance.vial4.ToString();
        actualCoin.text = GameStateController.Instance.ActualCoin.ToString();
        actualDNA.text = GameStateController.Instance.recipeSnippets.ToString();
    }

    IEnumerator HideHeaderText()
    {
        tryText.gameObject.SetActive(true);
        levelText.gameObject.SetActive(true);

        // The world panel shows only when Start set a world title.
        if (worldText.text != "")
        {
            worldText.transform.parent.gameObject.SetActive(true);
        }

        // Uses scaled time, so the titles stay up longer while the game is slowed or paused.
        yield return new WaitForSeconds(3);

        tryText.gameObject.SetActive(false);
        levelText.gameObject.SetActive(false);
        worldText.transform.parent.gameObject.SetActive(false);
    }
}
