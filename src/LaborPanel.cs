/*
 * Runs the creator panel with a static singleton. The panel mirrors the player's coins and recipe
 * snippets in text fields, and refreshes them through the coin-changed event while enabled. Each
 * open clears the creator machine. With a "randomBlob" message, it shows the background, turns the
 * recipe book to a random page and generates a blob from it one second later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;

public class LaborPanel : DashGuiPanel
{
    /// <summary>
    /// Set in Awake, so Instance returns null until this panel has awoken.
    /// </summary>
    private static LaborPanel instance;

    [SerializeField]
    private Text coins;

    [SerializeField]
    private Text DNA;

    private PlayerData playerData;

    public CreatorMachine creatorMachine;

    private int randomPage;

    public GameObject background;

    public static LaborPanel Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        playerData = Profile.Instance.GetPlayerData();
        instance = this;
    }

    private void OnEnable()
    {
        coins.text = playerData.coin.ToString();
        DNA.text = playerData.recipeSnippet.ToString();
        // Paired with the unsubscribe in OnDisable, so the text updates only while the panel is
        // enabled.
        playerData.OnCoinChanged += OnCoinChanged;
    }

    private void OnDisable()
    {
        playerData.OnCoinChanged -= OnCoinChanged;
    }
    private void OnCoinChanged()
    {
        coins.text = playerData.coin.ToString();
        DNA.text = playerData.recipeSnippet.ToString();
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
        creatorMachine.Clear();
        background.SetActive(false);
        if (messages != null && messages.ContainsKey("randomBlob"))
        {
            background.SetActive(true);
            ChooseRandomBlob();
        }
    }

    public void ChooseRandomBlob()
    {
        // Random.Range with int bounds excludes the maximum. With 6 papers the page is 2 to 5, and
        // CreateRandomBlob then passes 1 to 4.
        randomPage = UnityEngine.Random.Range(2, creatorMachine.recipeBook.book.papers.Length);
        creatorMachine.recipeBook.book.currentPaper = randomPage;
        creatorMachine.recipeBook.book.UpdatePages();

        StartCoroutine( CreateRandomBlob());
    }

    private IEnumerator CreateRandomBlob() {
        yield return new WaitForSeconds(1f);
        creatorMachine.BlobGeneration(randomPage-1,true);
    }

    protected internal override void OnWillClosed(string id)
    {
        base.OnWillClosed(id);
    }
    

    public void InverseActiveGlassState()
    {
        BlobHolderManager.blobHolderManager.selectedGlass.GlassHideShow();
    }

    public void GoToLevelSelector()
    {

    }

    /// <summary>
    /// Passes the given type as the "type" message for the shop popup.
    /// </summary>
    public void OpenShopPopup(int type)
    {
        Dictionary<object, object> shopMessages = new Dictionary<object, object>();
        shopMessages.Add("type", type);
        GuiPanelManager.Instance.OpenPopup("Shop Popup", shopMessages);
    }

}
