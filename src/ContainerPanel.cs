/*
 * A panel that shows the player's coins and revive tokens and keeps them current through the
 * player data's OnCoinChanged event while enabled. Opening and closing skip animation and report
 * completion at once, and opening also refreshes the state of every blob holder. Back returns to
 * the previous panel, or to the main menu when there is none. OpenShopPopup opens the shop with a
 * type message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContainerPanel : DashGuiPanel
{
    [SerializeField]
    private Text coins;

    [SerializeField]
    private Text tokens;

    private PlayerData playerData;

    private void Awake()
    {
        playerData = Profile.Instance.GetPlayerData();
    }

    private void OnEnable()
    {
        coins.text = "" + playerData.coin;

        tokens.text = "" + playerData.reviveToken;

        // Subscribed on enable and removed on disable, so a hidden panel gets no updates and
        // re-enabling never subscribes twice.
        playerData.OnCoinChanged += OnCoinChanged;

        RenvevoUtil.GetInstance().TEAModuleConversion(3, "角色界面");
    }

    private void OnDisable()
    {
        playerData.OnCoinChanged -= OnCoinChanged;
    }

    private void OnCoinChanged()
    {
        coins.text = "" + playerData.coin;
        // Tokens are refreshed here too, although only a coin change triggers this handler.
        tokens.text = "" + playerData.reviveToken;
    }

    protected override void StartClosedAnimation()
    {
        onAnmationEnded();
    }

    protected override void StartOpenedAnimation()
    {
        onAnmationEnded();
        // Runs right after completion is reported, so the holders update once the panel counts as
        // open.
        BlobHolderManager.blobHolderManager.UpdateAllBlobHolderState();
    }

    protected internal override void OnOpened(Dictionary<object, object> messages)
    {
        base.OnOpened(messages);
    }

    protected internal override void OnWillClosed(string id)
    {
        base.OnWillClosed(id);
    }

    public void InverseActiveGlassState()
    {
        BlobHolderManager.blobHolderManager.selectedGlass.GlassHideShow();
    }

    public void Back()
    {
        if (!ALLETOR.GuiManager.GuiPanelManager.Instance.BackToPreviousPanel())
        {
            ALLETOR.GuiManager.GuiPanelManager.Instance.OpenPanel("Main Menu panel");
        }
    }

    public void GoToLevelSelector()
    {
    }

    public void OpenShopPopup(int type)
    {
        var shopMessages = new Dictionary<object, object>();
        shopMessages.Add("type", type);
        ALLETOR.GuiManager.GuiPanelManager.Instance.OpenPopup("Shop Popup", shopMessages);
    }
}
