/*
 * One level button on the level selector map. It reads the level's saved stars from protected
 * prefs, maps them to a display state, and draws that state through its own copy of the tube
 * material and three star images. Initialize runs after the manager has assigned level and
 * levelNumber. It shows one random decoration, calls CheckState, may start the first-level
 * tutorial, and then refreshes the graphics. LoadLevel uses energy when some is left: it moves the
 * blob to this button and loads the level when the trip ends. Otherwise it opens the energy popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ALLETOR.GuiManager;

public class LevelButton : MonoBehaviour
{
    /// <summary>
    /// Static and shared by all buttons, so only the first eligible button in a pass starts the
    /// tutorial. LevelButtonManager resets it before each InitBUttons pass.
    /// </summary>
    public static bool isTutorail = false;

    public string level;
    public int levelNumber;
    [SerializeField]
    private GameObject[] deko;
    public Text levelNumberText;
    public Transform blueprintContainer;

    public MeshRenderer levelTube;
    public RectTransform blobPosition;
    public LockGate gate;

    [SerializeField]
    private ParticleSystem star1PS;
    [SerializeField]
    private ParticleSystem star2PS;
    [SerializeField]
    private ParticleSystem star3PS;

    public Image star1;
    public Image star2;
    public Image star3;

    private int numberOfActiveStars = 0;

    /// <summary>
    /// Display state chosen by CheckState and drawn by RefreshStateGraphics.
    /// </summary>
    private LevelButtonState currentState;
    private int levelStarNumber;
    private int lastLevelStarNumber;
    private int percent;
    private int lastPercent;
    private bool lastActive;
    private bool activate;
    private bool stateChange;

    const string filledTubeProperty = "_IsFilledTube";
    const string closingAnimatedProperty = "_CloseAmount";
    const string fillAmountProperty = "_FillAmount";
    const string animatedExpandingProperty = "_ExpandingT";

    /// <summary>
    /// Tube fill levels passed as _FillAmount by the star1, star2 and star3 states.
    /// </summary>
    const float oneStarFillAmount = 0.516f;
    const float twoStarFillAmount = 0.707f;
    const float threeStarFillAmount = 1f;

    private Material instantiatedMat;

    private void Awake() 
    {
        // Each button gets its own material copy, so the shader values set here don't change other
        // buttons that use the same asset.
        levelTube.material = instantiatedMat = Object.Instantiate(levelTube.material);
    }

    private bool initialized = false;

    public void Initialize()
    {
        if(gate.Unlocked && deko != null && deko.Length > 0)
        {
            foreach(GameObject go in deko)
                go.SetActive(false);

            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // Length-1 can be picked. This only happens behind an unlocked gate.
            deko[Random.Range(0, deko.Length)].SetActive(true);
        }

        star1PS.gameObject.SetActive(false);
        star2PS.gameObject.SetActive(false);
        star3PS.gameObject.SetActive(false);

        CheckState();

        // Only the first button with no stars gets the tutorial, and only while the profile's
        // tutorial is not at end. It shows a masked tube material for the duration, and
        // SetInstenceMaterial restores its own copy when the tutorial closes.
        if(!isTutorail && levelStarNumber == 0 && Profile.Instance.tutorialState != TutorailStates.end)
        {
            // RefreshStateGraphics keeps writing to instantiatedMat, which is not shown until the
            // tutorial closes.
            levelTube.material = Object.Instantiate(LevelSelectorPanel.Instance.levelTubeWithMask);

            TutorialStruct tutorial = new TutorialStruct(gameObject, 1, true);
            tutorial.closeFunction = SetInstenceMaterial;

            StartCoroutine(ShowTutorialHand(tutorial));


            isTutorail = true;
        }

        RefreshStateGraphics();
    }

    public void ExpandTube(float expansionTime = 1f, bool downWards = true, float waitingTime = 0f)
    {
        StartCoroutine(Expand(expansionTime, downWards, waitingTime));
    }

    private IEnumerator Expand(float expansionTime = 1f, bool downWards = true, float waitingTime = 0f)
    {

        yield return new WaitForSeconds(waitingTime);

        // Starts a looping sound under the key gravityJelly. Expand itself never stops it.
        SoundManager.Instance.LoopUntilStopped(AudioConfigDatabase.Instance.inJelly, "gravityJelly");

        float timer = 0f;

        while(timer <= expansionTime)
        {
            timer += Time.deltaTime;

            // Downwards moves _ExpandingT from 0 toward 1, otherwise from 1 toward 0. For example,
            // expansionTime 2 and timer 0.5 give 0.25 or 0.75. The last frame can overshoot by up
            // to one deltaTime.
            float valueToSet = downWards ? timer / expansionTime : 1 - timer / expansionTime;

            instantiatedMat.SetFloat(animatedExpandingProperty, valueToSet);
            yield return null;
        }
    }

    public void CheckState()
    {
        // Missing keys read as 0 stars, 0 last stars, -1 percent and not active. Only the star
        // count affects the state chosen below.
        levelStarNumber = Protection.ProtectedPlayerPrefs.GetInt(level + "_stars", 0);
        lastLevelStarNumber = Protection.ProtectedPlayerPrefs.GetInt(level + "_last_stars", 0);
        percent = Protection.ProtectedPlayerPrefs.GetInt(level + "_percent", -1);
        lastActive = Protection.ProtectedPlayerPrefs.GetBool(level + "_active", false);

        // A locked gate takes priority over any saved stars. Otherwise 3 or more stars give star3,
        // 2 give star2, 1 gives star1, and no stars give unlocked.
        if(!gate.Unlocked)
        {
            SetState(LevelButtonState.inactive);
        }

        else if (levelStarNumber > 0)
        {
            if (levelStarNumber > 2)
                SetState(LevelButtonState.star3);

            else if (levelStarNumber > 1)
                SetState(LevelButtonState.star2);

            else
                SetState(LevelButtonState.star1);
        }
        else if (gate.Unlocked)
        {
            SetState(LevelButtonState.unlocked);
        }
        else
        {
            SetState(LevelButtonState.locked);
        }


        // With completeAll set, the level is saved and shown with three stars.
        if (ConfigDatabase.completeAll)
        {
            // This writes three stars to saved progress, not just to the display, so later reads
            // see three stars even without the flag.
            Protection.ProtectedPlayerPrefs.SetInt(level + "_stars", 3);
            SetState(LevelButtonState.star3);
        }

        levelNumberText.text = levelNumber.ToString();
    }

    private void SetState(LevelButtonState newState)
    {
        currentState = newState;
        // Before Awake has made the material copy, this only stores the state, and Initialize
        // draws it later.
        if (instantiatedMat)
            RefreshStateGraphics();
    }

    private void RefreshStateGraphics()
    {
        // Inactive and locked look the same: an empty tube with closing at 1. Every star state
        // marks the tube filled, sets the fill level and opens the tube with closing at 0.
        switch (currentState)
        {
            case LevelButtonState.inactive:

                instantiatedMat.SetInt(filledTubeProperty, 0);
                instantiatedMat.SetFloat(fillAmountProperty, 0);
                instantiatedMat.SetFloat(closingAnimatedProperty, 1);
                SetStars(0);
                break;

            case LevelButtonState.locked:

                instantiatedMat.SetInt(filledTubeProperty, 0);
                instantiatedMat.SetFloat(fillAmountProperty, 0);
                instantiatedMat.SetFloat(closingAnimatedProperty, 1);
                SetStars(0);
                break;

            case LevelButtonState.unlocked:

                instantiatedMat.SetInt(filledTubeProperty, 0);
                instantiatedMat.SetFloat(fillAmountProperty, 0);
                instantiatedMat.SetFloat(closingAnimatedProperty, 0);
                SetStars(0);
                break;

            case LevelButtonState.star1:

                instantiatedMat.SetInt(filledTubeProperty, 1);
                instantiatedMat.SetFloat(fillAmountProperty, oneStarFillAmount);
                SetStars(1);
                instantiatedMat.SetFloat(closingAnimatedProperty, 0);
                break;

            case LevelButtonState.star2:

                instantiatedMat.SetInt(filledTubeProperty, 1);
                instantiatedMat.SetFloat(fillAmountProperty, twoStarFillAmount);
                SetStars(2);
                instantiatedMat.SetFloat(closingAnimatedProperty, 0);
                break;

            case LevelButtonState.star3:

                instantiatedMat.SetInt(filledTubeProperty, 1);
                instantiatedMat.SetFloat(fillAmountProperty, threeStarFillAmount);
                SetStars(3);
                instantiatedMat.SetFloat(closingAnimatedProperty, 0);
                break;
        }
    }

    private void SetStars(int amountOfStars)
    {
        // Stars turn on cumulatively: an amount of 2 shows star1 and star2 and hides star3.
        star1.gameObject.SetActive(amountOfStars > 0);
        star2.gameObject.SetActive(amountOfStars > 1);
        star3.gameObject.SetActive(amountOfStars > 2);
    }

    public void LoadLevel()
    {
        // While a level is already loading, every click only plays a failure sound.
        if (LevelSelectorPanel.Instance.levelStartedLoading)
        {
            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.levelButtonFailed);
            return;
        }

        // Inactive and locked buttons ignore the click without any sound.
        if (currentState != LevelButtonState.inactive && currentState != LevelButtonState.locked)
        {
            // Energy is stored per selected blob id and defaults to 5 if it was never saved. Any
            // value above zero lets the level start.
            if (Protection.ProtectedPlayerPrefs.GetInt("energy_" + Profile.Instance.GetPlayerData().selectedBlobId, 5) > 0)
            {
                LevelSelectorPanel.Instance.EnergyUseVisuals();

                // Set before Travel so that clicks on any button during the blob's trip are
                // rejected by the check above.
                LevelSelectorPanel.Instance.levelStartedLoading = true;
                LevelSelectorPanel.Instance.movingBlob.Travel(
                    this, 
                    () =>
                    {
                        LoadLevelAfterTransitionFinished();
                    }
                    
                    );
                // Records this level as the last one played in the selected world.
                // PlayerPrefs.Save then writes pending prefs to disk.
                Protection.ProtectedPlayerPrefs.SetString(LevelSelectorPanel.Instance.selectedWorld + "_LastPlayedLevelName", level);
                SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.levelButtonClicked);
                PlayerPrefs.Save();
            }
            else
            {
                OpenEnergyPopup();
            }
        }
    }

    private void LoadLevelAfterTransitionFinished()
    {
        LevelLoader.LoadLevel(level, levelNumber, LevelSelectorPanel.Instance.selectedWorld, true);
    }

    private void OpenEnergyPopup()
    {
        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.levelButtonFailed);
        // The popup receives the blob id, level name, level number and this button under those
        // keys.
        var dict = new System.Collections.Generic.Dictionary<object, object>();
        dict.Add("glassIndex", Profile.Instance.GetPlayerData().selectedBlobId);
        dict.Add("levelName", level);
        dict.Add("levelIndex", levelNumber);
        dict.Add("levelButton", this);
        GuiPanelManager.Instance.OpenPopup("Energy Popup", dict);
    }

    ParticleSystem GetStarPS(int _id)
    {
        // Clamping maps any id below 1 to star1 and any id above 3 to star3; for example, 5 plays
        // star3.
        _id = Mathf.Clamp(_id, 1, 3);

        switch (_id)
        {
            case 1:
                return star1PS;
            case 2:
                return star2PS;
            case 3:
                return star3PS;
            default:
                return null;
        }
    }

    IEnumerator ShowTutorialHand(GameObject go, int clicks = 1)
    {
        yield return new WaitForSeconds(1f);

        GuiPanelManager.Instance.OpenPopup("TutorialPopup", null);
        TutorialPopup.Instance.ShowTutorial(go, clicks, true);
    }

    /// <summary>
    /// Waits one second, then opens the tutorial popup with the struct, whose closeFunction
    /// restores this button's material.
    /// </summary>
    IEnumerator ShowTutorialHand(TutorialStruct tutorial)
    {
        yield return new WaitForSeconds(1f);

        GuiPanelManager.Instance.OpenPopup("TutorialPopup", null);
        TutorialPopup.Instance.ShowTutorial(tutorial);
    }

    public void SetInstenceMaterial()
    {
        levelTube.material = instantiatedMat;
    }

    public void PlayStarPS(int _id)
    {
        ParticleSystem ps = GetStarPS(_id);

        if(ps != null)
        {
            ps.Play(true);
        }
    }
}
