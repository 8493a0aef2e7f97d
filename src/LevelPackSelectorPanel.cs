/*
 * Runs the world selection screen with a static singleton and a static open event for other
 * listeners. Awake recalculates the stars across all worlds before caching the player data. Each
 * enable then shows coins and stars, and centres both the scroller and the moving blob on the last
 * played world saved in protected prefs. World buttons snap the scroller, gate unlocks go through
 * the shop popup, and back returns to the main menu.
 */
using System.Collections.Generic;
using ALLETOR.Audio;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;


public class LevelPackSelectorPanel : DashGuiPanel
{
    public delegate void LevelPackSelectorPanelOpened();

    [SerializeField]
    private Text coins;
    [SerializeField]
    private Text starts;
    private static LevelPackSelectorPanel instance;

    private PlayerData playerData;
    public Button back;

    public MovingBlobWorldSelect movingBlob;

    public ScrollToCenter centerScroller;

    public WorldButton[] worldButtons;

    public static LevelPackSelectorPanelOpened OnLevelPackSelectorPanelOpened;

    public bool blobTravellingInProgress = false;

    public static LevelPackSelectorPanel Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {

        instance = this;
        // Runs before the player data is cached, so the star count shown in OnEnable includes
        // every world.
        Profile.Instance.CalcualteStartsAllWorld();
        playerData = Profile.Instance.GetPlayerData();
    }

    private void OnEnable()
    {
        coins.text = playerData.coin.ToString();
        starts.text = playerData.stars.ToString();
        playerData.OnCoinChanged += OnCoinChanged;
        // The saved index (0 if none is stored) indexes worldButtons directly, so it must be lower
        // than the array length.
        centerScroller.SnapTo(worldButtons[Protection.ProtectedPlayerPrefs.GetInt("lastPlayedWorld",0)].GetComponent<RectTransform>());
        movingBlob.Initialize(worldButtons[Protection.ProtectedPlayerPrefs.GetInt("lastPlayedWorld", 0)]);
    }

    private void OnDisable()
    {
        playerData.OnCoinChanged -= OnCoinChanged;
    }
    /// <summary>
    /// Only coins are refreshed here; the star text is set just once, in OnEnable.
    /// </summary>
    private void OnCoinChanged()
    {
        coins.text = playerData.coin.ToString();
    }

    public void SelectBlob()
    {
        GuiPanelManager.Instance.OpenPanel("LaborContainer", null);
    }

    public void SelectWorld(int world)
    {
        centerScroller.SnapTo(worldButtons[world].GetComponent<RectTransform>());
    }

    /// <summary>
    /// Opens the shop as a gate purchase, passing the gate index as "info".
    /// </summary>
    public void UnlockGate(int index)
    {
        Dictionary<object, object> shopMessages = new Dictionary<object, object>();
        shopMessages.Add("type", (int)ShopPopupType.gate);
        shopMessages.Add("info", index);
        GuiPanelManager.Instance.OpenPopup("Shop Popup", shopMessages);
    }

    protected override void StartClosedAnimation()
    {
        onAnmationEnded();
    }

    protected override void StartOpenedAnimation()
    {
        onAnmationEnded();
    }

    protected internal override void OnOpened(Dictionary<object, object> messages)
    {
        base.OnOpened(messages);
        // Listeners are optional, so the static event fires only when something has subscribed.
        if (OnLevelPackSelectorPanelOpened != null)
        {
            OnLevelPackSelectorPanelOpened();
        }

        // Reports the panel opening to RenvevoUtil with a fixed number and label.
        RenvevoUtil.GetInstance().TEAModuleConversion(6, "关卡世界选择界面");
    }

    protected internal override void OnWillClosed(string id)
    {
        base.OnWillClosed(id);
    }

    public void BackButton()
    {
        GuiPanelManager.Instance.OpenPanel("Main Menu panel", null);
    }
}
