using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static GameWorld;

/// <summary>J18 shop, J19 rewarded ads, J20 daily reward and J25 achievements, from the main menu.</summary>
public class ShopTests
{
    /// <summary>Opens the shop on a page as the menu does and presses one of its items.</summary>
    private static ShopItem Buy(ShopPopupType page, string item, int info = 0)
    {
        GuiPanelManager.Instance.CloseAllPopup(true);
        GuiPanelManager.Instance.OpenPopup("Shop Popup", new Dictionary<object, object> { { "type", (int)page }, { "info", info } });
        Host.Step();
        ShopItem shopItem = Object.FindObjectsOfType<ShopItem>().Single(i => i.name == item);
        shopItem.BuyButton.onClick.Invoke();
        Host.Step();
        return shopItem;
    }

    private static string MessageShown()
    {
        Assert.Equal("Message Popup", GuiPanelManager.Instance.GetTopPopup());
        return Object.FindObjectOfType<MessagePopupController>().messageBox.text;
    }

    [Fact]
    public void CoinsAndDnaBuyWhatTheyPrice()
    {
        GameWorld.Start();
        Data.coin = 150;

        ShopItem tokens = Buy(ShopPopupType.reviveTokken, "Tokens");
        Assert.Equal(50, Data.coin);
        Assert.Equal(5, Data.reviveToken);
        Assert.False(tokens.BuyButton.interactable);

        Buy(ShopPopupType.recipe, "Recipe", 2);
        Assert.Equal(0, Data.recipeSnippet);
        Assert.True(ConfigDatabase.Instance.mRepices[2].Owned);
        Assert.Null(GuiPanelManager.Instance.GetTopPopup());
    }

    [Fact]
    public void ShortOfCoinsOpensTheCoinPageAndShortOfDnaSaysSo()
    {
        GameWorld.Start();
        Data.coin = 99;
        Data.recipeSnippet = 9;

        Buy(ShopPopupType.reviveTokken, "Tokens");
        Assert.Equal(99, Data.coin);
        Assert.Equal(0, Data.reviveToken);
        Assert.Equal("Shop Popup", GuiPanelManager.Instance.GetTopPopup());
        Assert.Contains(Object.FindObjectsOfType<ShopItem>(), i => i.name == "CoinPackLite");

        Buy(ShopPopupType.recipe, "Recipe", 2);
        Assert.Equal(LocalizationManager.Instance.GetString("ID_DNA_ERROR"), MessageShown());
        Assert.Equal(9, Data.recipeSnippet);
        Assert.False(ConfigDatabase.Instance.mRepices[2].Owned);
    }

    [Fact]
    public void AnAdOfferGrantsNothingAndRealMoneyAndRestoreFailThroughTheMessagePopup()
    {
        GameWorld.Start();

        Buy(ShopPopupType.coin, "FreeCoins");
        Assert.Equal(0, Data.coin);
        Assert.Equal("Shop Popup", GuiPanelManager.Instance.GetTopPopup());

        Buy(ShopPopupType.coin, "CoinPackLite");
        Assert.Equal("Not initialized", MessageShown());
        Assert.Equal(0, Data.coin);

        GuiPanelManager.Instance.CloseAllPopup(true);
        GuiPanelManager.Instance.OpenPanel("Options Panel");
        Host.Step();
        Object.FindObjectOfType<OptionsPanelController>().ButtonRestorePurchases();
        Assert.Equal("Not initialized", MessageShown());
        Assert.True(Data.infiniteNoADS);
    }

    [Fact]
    public void APaidCoinPackGrantsItsAmountOnce()
    {
        GameWorld.Start();
        Prime31.GoogleIAB.TestMarkNextPurchasePaid(PluginManager.IAP_Ids[eIAP.coinPackLite]);

        Buy(ShopPopupType.coin, "CoinPackLite");
        Assert.Equal(300, Data.coin);
        Assert.Equal("Shop Popup", GuiPanelManager.Instance.GetTopPopup());

        Buy(ShopPopupType.coin, "CoinPackLite");
        Assert.Equal(300, Data.coin);
        Assert.Equal("Message Popup", GuiPanelManager.Instance.GetTopPopup());
    }

    /// <summary>The lab's and the energy popup's ad offers are in LabTests.</summary>
    [Fact]
    public void MenuAdOffersWithNoAdGrantNothing()
    {
        GameWorld.Start();
        Profile.Instance.tutorialState = TutorailStates.end;
        GuiPanelManager.Instance.OpenPanel("OnlineLevels Panel");
        Host.Run(0.5f);
        foreach (RewardContainer chest in Object.FindObjectsOfType<RewardContainer>())
        {
            chest.DoubleRewards();
        }
        Host.Run(0.5f);
        Assert.Equal(0, Data.coin);
        Assert.Equal("mainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ContinueWithNoAdResumesTheGameAndTheSpinDoesNotTurn()
    {
        GameWorld.Start();
        Assert.True(LevelLoader.LoadLevel("w1_l02", 2, 0, false));
        AwaitRun();
        var results = (ResultsPanelController)GuiPanelManager.Instance.GetLoadedPanelWithId("Results Panel");

        string log = Logged(results.ButtonContinueFromCheckPointVideo);
        Assert.Single(Regex.Matches(log, "type=buttonContinueFromCheckPointVideo, result=False"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, Data.reviveToken);

        Spin spin = results.GetComponentInChildren<Spin>(true);
        spin.VideoSpin();
        Host.Step();
        Assert.False(spin.spinAnim.GetBool("open"));
    }

    [Fact]
    public void DailyChestIsDueOnFirstStartNeedsAnAdAndCountsDownTheDayAfterOpeningAcrossARestart()
    {
        GameWorld.Start();
        DailyRewardContainer crate = Object.FindObjectOfType<DailyRewardContainer>();
        Button button = crate.GetComponent<Button>();
        Host.Step();
        Assert.Equal(LocalizationManager.Instance.GetString("ID_OPEN"), crate.containerTimer.text);
        Assert.True(button.interactable);

        long due = Data.nextOpening;
        string log = Logged(() => button.onClick.Invoke());
        Host.Step();
        Assert.Single(Regex.Matches(log, "viewVideoAds {type=dailyReward, result=False"));
        Assert.Equal(due, Data.nextOpening);
        Assert.Equal(0, Data.coin);
        Assert.Null(GuiPanelManager.Instance.GetTopPopup());

        // Opened, it is due again 24 hours later, also after a restart.
        Profile.Instance.DailyReward.OpenCrate();
        Host.ApplicationQuit();
        GameWorld.Start(GameWorld.DataDir);
        crate = Object.FindObjectOfType<DailyRewardContainer>();
        Host.Step();
        Assert.StartsWith("23:59:", crate.containerTimer.text);
        Assert.False(crate.GetComponent<Button>().interactable);

        // 1 h 2 min 3.9 s ahead, stored as the options' reset does.
        Data.nextOpening = System.DateTime.Now.Ticks + 37239000000L;
        Profile.Instance.DailyReward.Load();
        Host.Step();
        Assert.Equal("01:02:03", crate.containerTimer.text);
    }

    [Fact]
    public void OptionsAchievementAndLeaderboardButtonsReachPlayServices()
    {
        GameWorld.Start();
        Press(Object.FindObjectOfType<MainMenuPanelController>(), "OptionsButton");
        OptionsPanelController options = Object.FindObjectOfType<OptionsPanelController>();

        string log = Logged(() =>
        {
            Press(options, "AchievementsButton");
            Press(options, "LeaderboardsButton");
        });
        Assert.Contains("PlayGameServices: achievements: [", log);
        Assert.Contains("PlayGameServices: leaderboards: no scores", log);
    }
}
