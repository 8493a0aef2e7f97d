using System;
using System.Collections.Generic;
using System.Linq;
using ALLETOR.GuiManager;
using Protection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static GameWorld;

/// <summary>
/// The main menu, options, tutorial, notifications, analytics, credits and more games, driven
/// through the menu's buttons as the player's main menu scene wires them.
/// </summary>
public class MenuTests
{
    private const string MainMenu = "Main Menu panel";
    private const string Options = "Options Panel";

    [Fact]
    public void EachMenuButtonOpensItsPanelAndBackReturns()
    {
        GameWorld.Start();
        Profile.Instance.tutorialState = TutorailStates.end;
        AddOnlineLevel();

        // Each panel's own back button, or the device's back key where it has none.
        foreach (var (button, panel, back) in new[]
        {
            ("PlayButton", "LevelPackSelectorPanel", "BackButton"), ("LabButton", "LaborContainer", "BackButton"),
            ("OnlineButton", "OnlineLevels Panel", "BackButton"), ("OptionsButton", Options, "BackButton"), ("CreditsButton", "Credits Panel", null)
        })
        {
            Click(MainMenu, button);
            Assert.Equal(panel, Current);
            if (back == null)
            {
                Back();
            }
            else
            {
                Click(panel, back);
            }
            Assert.Equal(MainMenu, Current);
        }
        // Back there leads nowhere further.
        Back();
        Assert.Equal(MainMenu, Current);

        // Quit saves the profile on the way out.
        Data.coin = 77;
        Click(MainMenu, "QuitButton");
        GameWorld.Start(GameWorld.DataDir);
        Assert.Equal(77, Data.coin);
    }

    [Fact]
    public void LabAndOnlineWaitForTheTutorialAndOwnLevelsForTheStars()
    {
        GameWorld.Start();
        foreach (string button in new[] { "OnlineButton", "MyLevelsButton" })
        {
            Assert.False(Find(MainMenu, button).activeSelf);
            Assert.True(Find(MainMenu, button + "Disabled").activeSelf);
        }

        AddOnlineLevel();
        foreach (string button in new[] { "LabButton", "OnlineButton" })
        {
            Click(MainMenu, button);
            Assert.Equal(MainMenu, Current);
            Assert.Equal("Message Popup", GuiPanelManager.Instance.GetTopPopup());
            Click("Message Popup", "Background");
            Assert.Null(GuiPanelManager.Instance.GetTopPopup());
        }

        // Ten stars (levelSelectorUnlockStars) over two worlds; the first opening plays the unlock once.
        ProtectedPlayerPrefs.SetInt("w1_l01_stars", 3);
        ProtectedPlayerPrefs.SetInt("w1_l02_stars", 3);
        ProtectedPlayerPrefs.SetInt("w2_l01_stars", 4);
        Profile.Instance.CalcualteStartsAllWorld();
        Reopen(MainMenu);
        Assert.True(Panel(MainMenu).animator.GetBool("MyLevelsUnlocked"));
        // The unlock animation swaps the buttons in this session.
        Host.Run(1f);
        Assert.False(Find(MainMenu, "MyLevelsButtonDisabled").activeSelf);
        Click(MainMenu, "MyLevelsButton");
        Assert.Equal("OwnLevels Panel", Current);
    }

    [Fact]
    public void OptionsStoreTheSettingsAndTheLanguageCyclesWithTheTexts()
    {
        GameWorld.Start();
        string englishText = LocalizationManager.Instance.GetString("ID_FINIS_TUTORIAL");
        Click(MainMenu, "OptionsButton");
        foreach (string toggle in new[] { "MusicToggle", "SoundToggle", "NotificationToggle", "AutoSyncToggle" })
        {
            Click(Options, toggle);
        }
        float musicVolume;
        Assert.True(Profile.Instance.audioMixer.GetFloat("MusicVolume", out musicVolume));
        Assert.Equal(-80f, musicVolume);
        Click(Options, "LanguageButton");
        Assert.Equal("Français", Panel<OptionsPanelController>(Options).languageText.text);
        Assert.NotEqual(englishText, LocalizationManager.Instance.GetString("ID_FINIS_TUTORIAL"));

        Host.ApplicationQuit();
        GameWorld.Start(GameWorld.DataDir);
        PlayerData data = Profile.Instance.GetPlayerData();
        Assert.False(data.musicEnabled || data.soundEnabled || data.wantNotification);
        Assert.True(data.autoSyncEnabled);
        Assert.Equal(SystemLanguage.French, LocalizationManager.Instance.CurrentLanguage.Id);
        Click(MainMenu, "OptionsButton");
        Click(Options, "LanguageButton");
        Assert.Equal(SystemLanguage.English, LocalizationManager.Instance.CurrentLanguage.Id);
        Assert.Equal(englishText, LocalizationManager.Instance.GetString("ID_FINIS_TUTORIAL"));
    }

    [Fact]
    public void ResetProfileWipesTheProgressAndRestartsAtSplash()
    {
        GameWorld.Start();
        Profile.Instance.AddCoin(500);
        ProtectedPlayerPrefs.SetInt("w1_l01_stars", 3);
        Profile.Instance.CalcualteStartsAllWorld();
        Profile.Instance.Save();
        Click(MainMenu, "OptionsButton");
        Click(Options, "ResetProfileButton");
        Assert.Equal("splash", SceneManager.GetActiveScene().name);

        Assert.True(Host.RunUntil(Program.MainMenuIsUp, 30f));
        Assert.Equal((0, 0), (Profile.Instance.GetPlayerData().coin, Profile.Instance.GetPlayerData().stars));
        Assert.Equal(0, ProtectedPlayerPrefs.GetInt("w1_l01_stars", 0));
        Host.ApplicationQuit();
        GameWorld.Start(GameWorld.DataDir);
        Assert.Equal(0, Profile.Instance.GetPlayerData().coin);
    }

    [Fact]
    public void DeveloperButtonsDoWhatTheySay()
    {
        GameWorld.Start();
        ConfigDatabase.unLockAll = ConfigDatabase.completeAll = false;
        PlayerData data = Profile.Instance.GetPlayerData();
        Click(MainMenu, "OptionsButton");
        foreach (string button in new[] { "AddCoinButton", "AddDNAButton", "AddTenDNAButton", "AddReviveTokenButton", "AddPurpleStarButton", "UnlockMyLevelsButton", "ResetDailyRewardButton" })
        {
            Click(Options, button);
        }
        Assert.Equal((1000, 10 + 11, 10, 3), (data.coin, data.recipeSnippet, data.reviveToken, data.dailyPurplestar));
        Assert.InRange(Profile.Instance.DailyReward.TimeUpdate(), TimeSpan.FromSeconds(29).Ticks, TimeSpan.FromSeconds(30).Ticks);
        Assert.False(ConfigDatabase.Instance.CheckNextGate(10, 11, 0));
        try
        {
            Click(Options, "UnlockAllButton");
            Assert.True(ConfigDatabase.Instance.CheckNextGate(10, 11, 0));
            Click(Options, "CompleteAllButton");
            Assert.True(ConfigDatabase.completeAll);
        }
        finally
        {
            ConfigDatabase.unLockAll = ConfigDatabase.completeAll = false;
        }

        Back();
        Assert.True(Panel(MainMenu).animator.GetBool("MyLevelsUnlocked"));
        Click(MainMenu, "OptionsButton");
        Click(Options, "ResetProgressButton");
        Assert.False(ProtectedPlayerPrefs.HasKey("coin"));
    }

    [Fact]
    public void TheFirstLevelWaitsForTheTapAndTheHold()
    {
        GameWorld.Start();
        StartFirstWorldLevel(1);
        Reach(TutorialState.InputDisable);
        Assert.False(InputManager.Instance.inputEnabled);
        Reach(TutorialState.InputEnable);
        Assert.True(InputManager.Instance.inputEnabled);

        Reach(TutorialState.TapWarning);
        AssertWaitsWith("TutorialTap");
        Finger(true);
        Assert.True(Paused);
        Finger(false);
        Assert.False(Paused);

        Reach(TutorialState.HoldWarning);
        AssertWaitsWith("TutorialHold");
        Finger(true);
        Assert.False(Paused);
        // Letting go before the end of the lesson stops the run again.
        Finger(false);
        Assert.True(Paused);
        Finger(true);
        Reach(TutorialState.None);
        Finger(false);
        Assert.False(Paused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheTutorialStepsAreTakenOnceEachAndStored()
    {
        GameWorld.Start();
        Assert.Equal(TutorailStates.levlup, Profile.Instance.tutorialState);
        // Level 2 won: the tutorial's free spin moves on to feeding in the lab.
        StartFirstWorldLevel(2);
        Touch(LevelManager.Instance.FinalPoint);
        Assert.True(Host.RunUntil(() => GuiPanelManager.Instance.GetCurrentlyOpenPanelID() == "Results Panel", 10f), "no results");
        Host.Run(3f);
        Press(UnityEngine.Object.FindObjectOfType<ResultsPanelController>(), "SpinButton");
        Assert.True(Host.RunUntil(() => Profile.Instance.tutorialState != TutorailStates.levlup, 20f), "the spin did not end the level-up step");
        Assert.Equal(TutorailStates.laborFeed, Profile.Instance.tutorialState);
        Assert.Equal((int)TutorailStates.laborFeed, ProtectedPlayerPrefs.GetInt("tutorial", -1));

        // The lab steps come between; from levelSelect the energy popup points at the lab once.
        SceneManager.LoadScene(Scenes.MainMenu);
        Assert.True(Host.RunUntil(Program.MainMenuIsUp, 10f));
        Profile.Instance.tutorialState = TutorailStates.levelSelect;
        OpenEnergyPopup();
        Assert.Equal(TutorailStates.laborCreator, Profile.Instance.tutorialState);
        Assert.Equal("TutorialPopup", GuiPanelManager.Instance.GetTopPopup());

        Host.ApplicationQuit();
        GameWorld.Start(GameWorld.DataDir);
        Assert.Equal(TutorailStates.laborCreator, Profile.Instance.tutorialState);
        OpenEnergyPopup();
        Assert.Equal(TutorailStates.laborCreator, Profile.Instance.tutorialState);
    }

    [Fact]
    public void NotificationsAreScheduledOnlyForFutureTimes()
    {
        GameWorld.Start();
        PlayerData data = Profile.Instance.GetPlayerData();
        data.competitionTime = DateTime.Now.AddHours(-1).Ticks;
        // The first daily crate is due now and the competition is over: the 30 h reminder and the 20 h welcome.
        Host.ApplicationPause(true);
        Assert.Equal(new[] { 30, 20 }, ScheduledHours());
        Host.ApplicationPause(false);
        Assert.Empty(LocalNotification.Instance.Scheduled);

        Profile.Instance.DailyReward.OpenCrate();
        data.competitionTime = DateTime.Now.AddHours(5).Ticks;
        data.welcomeNotiTime = DateTime.Now.AddMinutes(-1).Ticks;
        Profile.Instance.Save();
        // Next crate in 24 h, the welcome time gone by (so the 40 h reminder), the competition end in 5 h.
        Host.ApplicationPause(true);
        Assert.Equal(new[] { 24, 40, 5 }, ScheduledHours());

        // Turned off in the options: none.
        Host.ApplicationPause(false);
        Click(MainMenu, "OptionsButton");
        Click(Options, "NotificationToggle");
        Host.ApplicationPause(true);
        Assert.Empty(LocalNotification.Instance.Scheduled);
    }

    [Fact]
    public void AnalyticsEventsAreLoggedWithoutADeviceAndTheNoAdsPurchaseFailsWithItsError()
    {
        GameWorld.Start();
        string log = Logged(() => Click(MainMenu, "NoAdsButton"));
        Assert.Contains("Analytics[Test]: purchase-iap {item=giu_dash_noads}", log);
        // No billing here: the purchase fails through the message popup, the blocker goes and the ads stay.
        Assert.Equal("Message Popup", GuiPanelManager.Instance.GetTopPopup());
        Assert.Equal("Not initialized", UnityEngine.Object.FindObjectOfType<MessagePopupController>().messageBox.text);
        Assert.False(Panel("Blocker Popup").gameObject.activeSelf);
        Assert.True(Data.infiniteNoADS);
    }

    [Fact]
    public void CreditsScrollDownLoopAndHoldWhileDragged()
    {
        GameWorld.Start();
        Click(MainMenu, "CreditsButton");
        CreditsController credits = Panel("Credits Panel").GetComponent<CreditsController>();
        ScrollRect scroll = credits.GetComponentInChildren<ScrollRect>(true);
        Assert.InRange(scroll.verticalNormalizedPosition, 0.99f, 1f);
        Host.Run(10f);
        Assert.InRange(scroll.verticalNormalizedPosition, 0.45f, 0.55f);

        // A finger drags them 360 px up, 0.4 of the 900 px that do not fit in their view; they hold there.
        Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Host.Drag(scroll.content.gameObject, from, from + new Vector2(0f, 360f));
        Assert.InRange(scroll.verticalNormalizedPosition, 0.08f, 0.11f);
        // About 0.1 - 4 s x 0.05 goes below the bottom and comes round from the top.
        Host.Run(4f);
        Assert.InRange(scroll.verticalNormalizedPosition, 0.85f, 0.95f);
    }

    [Fact]
    public void MoreGamesOpensTheCrossPromotionAndClosingItRestoresTheMenu()
    {
        GameWorld.Start();
        Canvas canvas = Panel(MainMenu).GetComponentInParent<Canvas>();
        for (int round = 0; round < 2; round++)
        {
            Click(MainMenu, "MoreGamesButton");
            ZalderexMoreGames.MoreGamesPanelController moreGames = ZalderexMoreGames.MoreGamesPanelController.Instance;
            Assert.True(moreGames.gameObject.activeSelf);
            Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.renderMode);
            Press(moreGames, "CloseButton");
            Assert.False(moreGames.gameObject.activeSelf);
            Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);
        }
    }

    // ---- helpers ----

    private static string Current => GuiPanelManager.Instance.GetCurrentlyOpenPanelID();

    private static GuiAnimatorControlledByPanel Panel(string id) => GuiPanelManager.Instance.GetLoadedPanelWithId(id);

    private static T Panel<T>(string id) where T : GuiAnimatorControlledByPanel => (T)Panel(id);

    private static GameObject Find(string panel, string name) => Panel(panel).GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

    /// <summary>Clicks a button the player can see.</summary>
    private static void Click(string panel, string button) => Press(Panel(panel), button);

    /// <summary>The device's back key.</summary>
    private static void Back()
    {
        Host.PressKey(KeyCode.Escape);
        Host.Step();
    }

    /// <summary>A level in the online top list, as the toplist request would bring; the menu opens again to show it.</summary>
    private static void AddOnlineLevel()
    {
        OnlineLevelManager.Instance.TopLevels.Add(new MapDataStruct { _id = "0123456789abcdef", name = "Top", score = 7 });
        Reopen(MainMenu);
    }

    private static void Reopen(string panel)
    {
        GuiPanelManager.Instance.OpenPanel(panel);
        Host.Step();
    }

    /// <summary>Starts the level as its level button does and waits through the loading screen for the run.</summary>
    private static void StartFirstWorldLevel(int number)
    {
        Assert.True(LevelLoader.LoadLevel(ConfigDatabase.Instance.Levels[0].LevelNames[number - 1], number, 0));
        AwaitRun();
    }

    private static bool Paused => GameStateController.Instance.currentGameState == GameState.GamePaused;

    /// <summary>The creature runs into the level's tutorial pickup of that state.</summary>
    private static void Reach(TutorialState state)
    {
        TutorialPickup pickup = TutorialController.Instance.GetComponentsInChildren<TutorialPickup>().First(p => p.tutorialState == state);
        Touch(pickup);
    }

    /// <summary>The run stands still with the prompt shown.</summary>
    private static void AssertWaitsWith(string prompt)
    {
        float x = Character.transform.position.x;
        Host.Run(1f);
        Assert.True(Paused);
        Assert.Equal(x, Character.transform.position.x);
        Assert.True(UIHandler.Instace.GetComponentsInChildren<Transform>(true).First(t => t.name == prompt).gameObject.activeSelf);
    }

    /// <summary>A finger on the middle of the screen, or lifted.</summary>
    private static void Finger(bool down)
    {
        Host.SetTouch(new Vector2(Screen.width / 2f, Screen.height / 2f), down);
        Host.Step();
    }

    /// <summary>As the level button opens it when the selected creature has no energy left.</summary>
    private static void OpenEnergyPopup()
    {
        GuiPanelManager.Instance.OpenPopup("Energy Popup", new Dictionary<object, object> { { EnergyPopupController.glassIndexMsg, 0 } });
        Host.Run(1f);
    }

    /// <summary>Hours from now of the notifications scheduled, in request order.</summary>
    private static int[] ScheduledHours()
    {
        return LocalNotification.Instance.Scheduled.Select(n => (int)Math.Round((n.activationTime - DateTime.Now.Ticks) / (double)TimeSpan.TicksPerHour)).ToArray();
    }

    /// <summary>No scene wires the grid's scroll view; its content is sized for every row, spacing included.</summary>
    [Fact]
    public void AScrollGridIsTallEnoughForAllItsRows()
    {
        GameWorld.Fresh();
        DynamicScrollView view = new GameObject("Grid").AddComponent<DynamicScrollView>();
        view.gridLayout = view.gameObject.AddComponent<GridLayoutGroup>();
        view.gridLayout.spacing = new Vector2(10f, 10f);
        view.scrollContent = new GameObject("Content").AddComponent<RectTransform>();
        view.scrollContent.sizeDelta = new Vector2(500f, 0f);
        for (int i = 0; i < 10; i++)
        {
            new GameObject("Item").transform.SetParent(view.transform);
        }
        view.SetContentHeight();
        // Cells of 100 and spacing 10: four columns, the tenth item on a third row.
        Assert.Equal(-330f, view.scrollContent.offsetMin.y);
    }

    /// <summary>The tutorial sleeps through a game that is not one, and wakes for a tutorial game in the same scene.</summary>
    [Fact]
    public void ATutorialGameAfterAnotherGameInTheSceneRunsTheTutorial()
    {
        GameWorld.Start();
        PlayTests.Play("w1_l04", 4, 0);
        Assert.False(TutorialController.Instance.gameObject.activeSelf);
        // As the run of world 1's first level is flagged.
        GameStateController.Instance.isTutorialGame = true;
        UnityEngine.Object.FindObjectOfType<IngamePanelController>().PauseButton();
        Host.Step();
        Press(UnityEngine.Object.FindObjectOfType<PausePanelController>(), "Restart");
        Assert.True(TutorialController.Instance.gameObject.activeSelf);
        Assert.True(TutorialController.Instance.GetComponentsInChildren<TutorialPickup>().Length > 0);
    }
}
