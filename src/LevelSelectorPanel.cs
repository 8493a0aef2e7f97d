/*
 * Drives the level-selection screen for one world. On enable it reads the last played world from
 * protected prefs and fills the world name, coin and star labels. On opening it builds that
 * world's level buttons, snaps the scroller and places the moving blob on the last played level,
 * or on the first one. While enabled it listens to the shared PlayerData for coin, blob-selection
 * and energy events, and redraws the energy label and bar from a prefs key built from the selected
 * blob id. Lock gates found at Awake give x positions that map the scroll value to a background
 * color, and they are bought or re-checked by index.
 */
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class LevelSelectorPanel : DashGuiPanel
{
    [SerializeField]
    private Text coins;
    [SerializeField]
    private Text starts;
    [SerializeField]
    private Text worldname;
    [SerializeField]
    private Image SelectedBlobButton;
    [SerializeField]
    private Text energyText;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy only while it still points to this panel, so
    /// destroying an older panel does not wipe a newer panel's reference.
    /// </summary>
    private static LevelSelectorPanel instance;
    public ScrollRect scroll;
    public RectTransform scrollTransform;
    public RectTransform viewPortTrarsform;

    [SerializeField]
    private GameObject particle1;
    [SerializeField]
    private GameObject particle2;

    public Material levelTubeWithMask;

    /// <summary>
    /// Holds one x position for each lock gate except gate 0, so entry i belongs to lockGates[i +
    /// 1]; this is why the unlock and refresh methods shift their indices.
    /// </summary>
    private List<float> gatePositions= new List<float>();
    private LockGate[] lockGates;
    [SerializeField]
    private ProgressBar progressBar;

    public delegate void LevelSelectorPanelOpened();
    public static LevelSelectorPanelOpened OnLevelSelectorPanelOpened;

    public bool levelStartedLoading;
    public MovingBlob movingBlob;
    public ScrollToCenter centerScroller;

    public int selectedWorld;
    private float lastValue;

    public static LevelSelectorPanel Instance
    {
        get
        {
            return instance;
        }
    }

    PlayerData playerData;

    private void SetupEnergyIndicator()
    {
         // Falls back to 5 when nothing is stored for this blob id; MainMenuPanelController writes
         // to the same key pattern.
         var currentEnergy = Protection.ProtectedPlayerPrefs.GetInt("energy_" + playerData.selectedBlobId.ToString(), 5);
        Logger.Log(currentEnergy.ToString());
        currentBlobIndex = playerData.selectedBlobId;
        energyText.text = currentEnergy.ToString();

        // A trial blob gets a bar maximum of 1; any other blob uses its recipe's Energy as the
        // maximum, and the stored energy becomes the current value.
        if (playerData.OwnBlobs[playerData.selectedBlobId].trialBlob)
        {
            progressBar.MaxValue = 1;
        }
        else
        {
            progressBar.MaxValue = playerData.OwnBlobs[playerData.selectedBlobId].blobRecipe.Energy;
        }

        progressBar.CurrentValue = currentEnergy;
    }
    void Awake()
    {
        instance = this;
        Profile.Instance.CalcualteStartsAllWorld();
        // Collects the gates in hierarchy order and skips gate 0. With 4 gates, gatePositions gets
        // 3 world x values, which GetGatePositions later replaces.
        lockGates = GetComponentsInChildren<LockGate>();
        gatePositions.Clear();
        for (int i = 1; i < lockGates.Length; i++)
        {
            gatePositions.Add((lockGates[i].transform.position.x));
        }
        // Cached here for OnEnable; in Unity, Awake runs before OnEnable on the same object, so
        // the field is set before the handlers subscribe.
        playerData = Profile.Instance.GetPlayerData();
    }
    void OnDestroy()
    {
        if (instance== this) instance= null;
        
    }
    int currentBlobIndex = -1;
    void OnEnable()
    {
        // Defaults to world 0 when no world has been played; selectedWorld also decides which
        // buttons OnOpened builds.
        selectedWorld = Protection.ProtectedPlayerPrefs.GetInt("lastPlayedWorld", 0);
        worldname.text = LocalizationManager.Instance.GetString(ConfigDatabase.Instance.Levels[selectedWorld].WorldName);
        coins.text = playerData.coin.ToString();
        // Shows earned stars over the maximum of three per level; a world with 12 levels with 20
        // stars earned shows "20/36".
        starts.text = Profile.Instance.CalcualteStarts(selectedWorld) + "/" + ConfigDatabase.Instance.Levels[selectedWorld].LevelNames.Count * 3;

        // Each enable adds the handlers and OnDisable removes them. Removing a newly created
        // delegate works because delegate equality compares target and method.
        playerData.OnCoinChanged += new OnCoinChanged(OnCoinChanged);
        playerData.NewBlobSelected += SetupEnergyIndicator;
        playerData.EnergyLoaded += SetupEnergyIndicator;
    }
    void OnDisable()
    {
        playerData.OnCoinChanged -= new OnCoinChanged(OnCoinChanged);
        playerData.NewBlobSelected -= SetupEnergyIndicator;
        playerData.EnergyLoaded -= SetupEnergyIndicator;
    }
    void OnCoinChanged()
    {
        coins.text = playerData.coin.ToString();
    }
    public void SelectBlob()
    {
        GuiPanelManager.Instance.OpenPanel("LaborContainer", null);
    }
    public void scrollbarCallBack(Vector2 value)
    {
        // Only the x of the ScrollRect's normalized position is used to pick the background color.
        MenuBackGroundColorer.Instance.SetColor(ConfigDatabase.Instance.bgColors[GetColorIndex(value.x)].color);
    }
    private int GetColorIndex(float value)
    {
        // Maps the normalized scroll x to a content position, width times value plus 1024; for
        // width 8000 and value 0.5 this is 5024.
        float currentPos = value * scrollTransform.rect.width + 1024;
        for (int i = 0; i < gatePositions.Count; i++)
        {
            // Each gate position is shifted 250 further per index, and the first shifted gate
            // beyond the current position gives the index; past every gate the result is 0. With
            // gates at 2000 and 4000, position 3000 fails 2000, passes 4250 and returns 1.
            if (gatePositions[i] + (i * 250) > currentPos) return i;
        }
        return 0;
    }
    public void EnergyUseVisuals()
    {
        StartCoroutine(EnergyUseAnim());
    }
    IEnumerator EnergyUseAnim()
    {
        particle1.SetActive(true);
        // Parses the label to decrement it, so the label must hold a plain integer, as
        // SetupEnergyIndicator writes it.
        energyText.text = (int.Parse(energyText.text) - 1).ToString();
        float startValue = progressBar.CurrentValue;

        float timer = 0;

        while (timer < 1)
        {
            timer += Time.deltaTime;
            // Drains the bar by one unit over about one second; Mathf.Min keeps the final drop at
            // exactly 1 even if the last frame overshoots.
            progressBar.CurrentValue = startValue - Mathf.Min(timer, 1);
            yield return null;
        }
        particle1.SetActive(false);
    }
    public void UnlockOneGate(int index)
    {
        // For index 0, gate 1 is bought and gate 2 is re-checked, matching the gatePositions
        // offset.
        lockGates[index + 1].BuyUnlock();
        RefreshNextGate(index + 2);
    }
    public void UnlockAllGates()
    {
        // Unlike UnlockOneGate, this includes gate 0 and re-checks each gate right after buying
        // it.
        for (int i = 0; i < lockGates.Length; i++)
        {
            lockGates[i].BuyUnlock();
            RefreshNextGate(i);
        }
    }
    public void UnlockGate(int index)
    {

        // Leaves the purchase to the shop popup, passing the candy-50 button type and the gate
        // index as info.
        Dictionary<object, object> messages = new Dictionary<object, object>();
        messages.Add("type", MessagePopupController.ButtonType.IconCandy50);
        messages.Add("info", index);

        GuiPanelManager.Instance.OpenPopup("Shop Popup", messages);


    }
    public void RefreshNextGate(int index)
    {
        // Indices past the last gate are ignored, so UnlockOneGate on the final gate stays in
        // range; with 5 gates, index 5 returns early.
        if (lockGates.Length - 1 < index) return;
        lockGates[index].CheckUnlock();
    }
    protected override void StartClosedAnimation()
    {
        // There is no animation here; the end callback fires at once, and opening then also
        // refreshes the energy indicator.
        onAnmationEnded.Invoke();
    }
    protected override void StartOpenedAnimation()
    {
        onAnmationEnded.Invoke();
        SetupEnergyIndicator();
    }
    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);
        LevelButtonManager.Instance.InitBUttons(selectedWorld);
        if (OnLevelSelectorPanelOpened != null)
        {
            OnLevelSelectorPanelOpened();
        }
        // A null default separates a world never played from a stored name; a stored name must
        // match a key of initializedLevelButtons.
        string lastPlayedLevel = Protection.ProtectedPlayerPrefs.GetString(selectedWorld + "_LastPlayedLevelName", null);
        if (lastPlayedLevel != null)
        {
            centerScroller.SnapTo(LevelButtonManager.Instance.initializedLevelButtons[lastPlayedLevel].GetComponent<RectTransform>(), null);
            movingBlob.Initialize(LevelButtonManager.Instance.initializedLevelButtons[lastPlayedLevel]);
        }
        else
        {
            // Uses the first built button, so InitBUttons must have produced at least one; LINQ
            // First throws on an empty sequence.
            centerScroller.SnapTo(LevelButtonManager.Instance.initializedLevelButtons.First().Value.GetComponent<RectTransform>(), null);
            movingBlob.Initialize(LevelButtonManager.Instance.initializedLevelButtons.First().Value);
        }
        RenvevoUtil.GetInstance().TEAModuleConversion(7, "关卡选择界面");
    }
    protected internal override void OnWillClosed(string id)
    {
        base.OnWillClosed(id);

    }

    public void BackButton()
    {
        // Back is ignored once a level has started loading.
        if (levelStartedLoading) return;
        GuiPanelManager.Instance.OpenPanel("LevelPackSelectorPanel", null);
    }
    public List<float> GetGatePositions()
    {
        // Replaces the Awake world positions with each gate's anchored root x plus its gate
        // object's anchored x, then sorts them ascending; the sorted list becomes the field that
        // GetColorIndex reads.
        for (int i = 0; i < gatePositions.Count; i++)
        {
            gatePositions[i] = lockGates[i + 1].rootTransform.anchoredPosition.x + lockGates[i + 1].GateObjectTransform.anchoredPosition.x;
        }
        gatePositions = gatePositions.OrderBy(gatePos => gatePos).ToList();
        return gatePositions;
    }
}
