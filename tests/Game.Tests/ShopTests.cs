using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ALLETOR.GuiManager;
using Protection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static GameWorld;

/// <summary>The shop, rewarded ads, the daily reward and achievements, from the main menu and the Game scene.</summary>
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
    public void VideoOffersGrantOnceEachAndRealMoneyAndRestoreFailThroughTheMessagePopup()
    {
        GameWorld.Start();

        Buy(ShopPopupType.coin, "FreeCoins");
        Host.Run(0.1f);
        Assert.Equal(50, Data.coin);
        // A new video has loaded after the first one.
        Buy(ShopPopupType.reviveTokken, "FreeToken");
        Host.Run(0.1f);
        Assert.Equal(1, Data.reviveToken);
        Assert.Equal("Shop Popup", GuiPanelManager.Instance.GetTopPopup());

        Buy(ShopPopupType.coin, "CoinPackLite");
        Assert.Equal("Not initialized", MessageShown());
        Assert.Equal(50, Data.coin);

        GuiPanelManager.Instance.CloseAllPopup(true);
        Press(Object.FindObjectOfType<MainMenuPanelController>(), "OptionsButton");
        Press(Object.FindObjectOfType<OptionsPanelController>(), "RestorePurchasesButton");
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

    /// <summary>A won run with one coin: the results' spin, pressed, plays a video and then turns.</summary>
    [Fact]
    public void TheSpinAfterAWinMultipliesTheRunsCoinsOnce()
    {
        GameWorld.Start();
        PlayTests.Play("w1_l04", 4, 0);
        Touch(PlayTests.Item(ItemType.PickupCoin));
        ResultsPanelController results = PlayTests.Finish();
        int coins = Data.coin;
        Assert.Equal(1, GameStateController.Instance.ActualCoin);
        Assert.True(results.spinButton.interactable);

        Spin spin = results.GetComponentInChildren<Spin>();
        string log = Logged(() =>
        {
            Press(results, "SpinButton");
            Host.Run(0.5f);
            // Its close button closes the wheel, which turns on to the reward.
            Assert.True(spin.spinAnim.GetBool("open"));
            spin.CloseSpin();
            Assert.False(spin.spinAnim.GetBool("open"));
            Host.Run(6f);
        });
        // The player's wheel: x1, x2, x3, x5.
        int multiplier = new[] { 1, 2, 3, 5 }[int.Parse(Regex.Match(log, @"spin sector =(\d)").Groups[1].Value)];
        Assert.Single(Regex.Matches(log, "video-ad-watched"));
        Assert.Equal(multiplier, GameStateController.Instance.ActualCoin);
        Assert.Equal(coins + multiplier - 1, Data.coin);
    }

    /// <summary>A run that dies on a spike past the checkpoint; returns the results offering the continue.</summary>
    private static ResultsPanelController DieAfterTheCheckpoint(out CheckPoint checkpoint)
    {
        PlayTests.Play("w1_l04", 4, 0);
        checkpoint = (CheckPoint)PlayTests.Item(ItemType.Checkpoint);
        Touch(checkpoint);
        Touch(PlayTests.Item(ItemType.Spike), true);
        return PlayTests.AwaitResults();
    }

    [Fact]
    public void AContinueByVideoGivesFourTokensAndRespawnsAtTheCheckpoint()
    {
        GameWorld.Start();
        Press(DieAfterTheCheckpoint(out CheckPoint checkpoint), "ContinueVideo");
        Host.Run(1.2f);
        Assert.Equal("Ingame Panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        Assert.Equal(4, Data.reviveToken);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(checkpoint.spawnPoint.position, Character.transform.position);
    }

    /// <summary>Out of energy after a win, Restart opens the Game scene's energy popup; its video refills and restarts.</summary>
    [Fact]
    public void EnergyByVideoRefillsAndTheLevelRestarts()
    {
        GameWorld.Start();
        PlayTests.Play("w1_l04", 4, 0);
        ProtectedPlayerPrefs.SetInt("energy_0", 0);
        ResultsPanelController results = PlayTests.Finish();
        Press(results, "Restart");
        Assert.Equal("Energy Popup", GuiPanelManager.Instance.GetTopPopup());

        Press(Object.FindObjectOfType<EnergyPopupController>(), "VideoButton");
        AwaitRun();
        // The recipe's 5, less the one the restart takes.
        Assert.Equal(4, ProtectedPlayerPrefs.GetInt("energy_0", -1));
    }

    /// <summary>The one test of the no-ad branches: the ad network finds no ad for this start.</summary>
    [Fact]
    public void ContinueWithNoAdResumesTheGameAndTheSpinDoesNotTurn()
    {
        ByteDance.Union.AdNative.TestNextLoaderFindsNoAd();
        GameWorld.Start();
        ResultsPanelController results = DieAfterTheCheckpoint(out _);

        string log = Logged(() =>
        {
            Press(results, "ContinueVideo");
            Host.Run(0.1f);
        });
        Assert.Single(Regex.Matches(log, "type=buttonContinueFromCheckPointVideo, result=False"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, Data.reviveToken);

        // No thanks restarts the level in place.
        Press(results, "NoThanks");
        Host.Run(1.2f);
        results = PlayTests.Finish();
        Press(results, "SpinButton");
        Host.Run(0.1f);
        Assert.False(results.GetComponentInChildren<Spin>().spinAnim.GetBool("open"));
    }

    [Fact]
    public void DailyChestIsDueOnFirstStartOpensByAVideoAndCountsDownTheDayAfterOpeningAcrossARestart()
    {
        GameWorld.Start();
        DailyRewardContainer crate = Object.FindObjectOfType<DailyRewardContainer>();
        Button button = crate.GetComponent<Button>();
        Host.Step();
        Assert.Equal(LocalizationManager.Instance.GetString("ID_OPEN"), crate.containerTimer.text);
        Assert.True(button.interactable);

        // The configured rewards, in an order unlike their type numbers.
        crate.rewards = new[] { OnlineRewardType.Coin, OnlineRewardType.BlueFluid };
        Data.coin = 0;
        Data.greenLiquid = Data.blueLiquid = Data.blackLiquid = Data.redLiquid = Data.whiteLiquid = 0;
        string log = Logged(() =>
        {
            button.onClick.Invoke();
            Host.Run(0.1f);
        });
        Assert.Single(Regex.Matches(log, "viewVideoAds {type=dailyReward, result=True"));
        // The reward shown is granted, and a second video grants it again and shows it doubled.
        OnlineRewardItem reward = crate.GetComponentsInChildren<OnlineRewardItem>().Single();
        int amount = reward.InitializedAmount;
        Assert.Contains(reward.InitializedType, crate.rewards);
        System.Func<float> stock = () => Data.coin + Data.greenLiquid + Data.blueLiquid + Data.blackLiquid + Data.redLiquid + Data.whiteLiquid;
        Assert.Equal(amount, stock());
        Press(crate, "DoubleButton");
        Host.Run(0.1f);
        Assert.Equal(2 * amount, stock());
        Assert.Equal(2 * amount, reward.InitializedAmount);
        Press(crate, "CloseButton");
        Assert.Empty(crate.GetComponentsInChildren<OnlineRewardItem>());

        // Opened, it is due again 24 hours later, also after a restart.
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
        // Heroes saved, reported twice, count on through the tiers of their series (ids as a build fills them in).
        string[] ids = PluginManager.Achievements;
        PluginManager.Achievements = Enumerable.Range(0, 26).Select(i => "achievement" + i).ToArray();
        try
        {
            foreach (int saved in new[] { 90, 30 })
            {
                AchievementManager.savedHeroes = saved;
                AchievementManager.IncrementalAchievements();
            }
        }
        finally
        {
            PluginManager.Achievements = ids;
        }
        Press(Object.FindObjectOfType<MainMenuPanelController>(), "OptionsButton");
        OptionsPanelController options = Object.FindObjectOfType<OptionsPanelController>();

        string log = Logged(() =>
        {
            Press(options, "AchievementsButton");
            Press(options, "LeaderboardsButton");
        });
        Assert.Contains("PlayGameServices: achievements: [", log);
        Assert.Contains("achievement11 120 steps, achievement12 20 steps", log);
        Assert.Contains("PlayGameServices: leaderboards: no scores", log);
    }

    /// <summary>A video shown with no one to tell ends as any does, and once closed it is spent: until the next has loaded there is none.</summary>
    [Fact]
    public void AVideoWithoutACallbackEndsAndTheSpentOneIsNotShownAgain()
    {
        GameWorld.Start();
        PluginManager.ads.ShowVideoAd(eAdNetwork.SuperSonic, null);
        Assert.True(Host.RunUntil(() => !PluginManager.videoShow, 1f));
        Assert.Equal(1f, AudioListener.volume);

        bool? rewarded = null;
        PluginManager.ads.ShowVideoAd(eAdNetwork.SuperSonic, res => rewarded = res);
        Assert.False(rewarded);
        Host.Run(0.1f);
        PluginManager.ads.ShowVideoAd(eAdNetwork.SuperSonic, res => rewarded = res);
        Assert.True(Host.RunUntil(() => rewarded == true, 1f));
    }
}
