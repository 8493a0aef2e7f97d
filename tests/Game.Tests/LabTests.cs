using System;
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
/// Energy, the creature lab and feeding, through the lab panels of the player's main menu
/// scene. A first start owns one Bloop (recipe 0, 5 energy at most) in glass 0 at 2 energy, three
/// glasses, 10 green, 5 blue, 5 red liquid and 10 DNA.
/// </summary>
public class LabTests
{
    [Fact]
    public void ARecipesMixFillsTheSelectedGlassWithAFullCreatureThatThenRuns()
    {
        BlobHolder glass = OpenLab().BlobHolders[1];
        CreatorMachine machine = OpenCreator(glass);
        // Bloop is ten green; a drop taken out goes back to the stock.
        Click(machine, "VialButton1", 10);
        Click(machine, "MachineVial1");
        Assert.Equal(1f, Data.greenLiquid);
        Click(machine, "VialButton1");
        Click(machine, "CreateButton", 1, 4f);

        Assert.Equal(HolderState.Used, glass.State);
        Assert.Equal(0f, Data.greenLiquid);
        Assert.Equal(0, ProtectedPlayerPrefs.GetInt("recipeId1", -1));
        Assert.Equal(5, ProtectedPlayerPrefs.GetInt("energy_1", -1));
        Click(machine, "PlayButton");
        Assert.Equal(1, Data.selectedBlobId);
        Assert.Equal("LevelSelectorPanel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
    }

    /// <summary>After a video, the random button brews a random recipe's trial creature into the first empty glass, and Try the open page's.</summary>
    [Fact]
    public void TheRandomAndTheTrialCreaturesComeByAVideo()
    {
        BlobHolderManager lab = OpenLab();
        Click(lab.transform.parent, "RandomBlobButton", 1, 4f);
        BlobStruct random = lab.BlobHolders[1].mBlob;
        Assert.Equal((HolderState.Used, true, 1), (random.state, random.trialBlob, random.energy));
        Assert.InRange(random.recipeId, 1, ConfigDatabase.Instance.mRepices.Length - 1);
        Assert.True(ProtectedPlayerPrefs.HasKey("cooldown"));

        Click(LaborPanel.Instance, "CloseButton");
        CreatorMachine machine = OpenCreator(lab.BlobHolders[2]);
        TurnTo(machine, 1);
        Click(machine, "TryButton", 1, 4f);
        BlobStruct trial = lab.BlobHolders[2].mBlob;
        Assert.Equal((HolderState.Used, true, 0), (trial.state, trial.trialBlob, trial.recipeId));
        Assert.Equal(10f, Data.greenLiquid);
    }

    [Fact]
    public void BackFromTheLabAfterTheCreatorMachineLeadsToTheMainMenu()
    {
        BlobHolderManager lab = OpenLab();
        OpenCreator(lab.BlobHolders[1]);
        Click(LaborPanel.Instance, "CloseButton");
        Assert.Equal("LaborContainer", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        Click(lab.transform.parent, "BackButton");
        Assert.Equal("Main Menu panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        Assert.Equal((HolderState.Used, 0), (lab.BlobHolders[0].State, lab.BlobHolders[0].mBlob.recipeId));
        Assert.Equal(HolderState.Empty, lab.BlobHolders[1].State);
    }

    [Fact]
    public void OnlyARecipesExactCountsMakeACreatureAWrongMixIsADeadBlobThatKeepsNoLiquid()
    {
        BlobHolder glass = OpenLab().BlobHolders[1];
        CreatorMachine machine = OpenCreator(glass);
        // Five blue and five red match no recipe: the brew spends them and clearing refunds nothing.
        Click(machine, "VialButton2", 5);
        Click(machine, "VialButton4", 5);
        Click(machine, "CreateButton", 1, 4f);
        Assert.Equal("deadBlob", Child<Image>(machine, "Blob").sprite.name);
        Click(machine, "DeleteButton");
        Assert.Equal(HolderState.Empty, glass.State);
        Assert.Equal(0f, Data.blueLiquid);
        Assert.Equal(0f, Data.redLiquid);

        // Splash (recipe 1) is three blue and seven red.
        Profile.Instance.SetLiquid(2, 3);
        Profile.Instance.SetLiquid(4, 7);
        Click(machine, "VialButton2", 3);
        Click(machine, "VialButton4", 7);
        Click(machine, "CreateButton", 1, 4f);
        Assert.Equal(1, ProtectedPlayerPrefs.GetInt("recipeId1", -1));
        Assert.Equal(6, ProtectedPlayerPrefs.GetInt("energy_1", -1));
        Click(LaborPanel.Instance, "CloseButton");
        Assert.Equal("LaborContainer", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        Assert.Equal(HolderState.Used, glass.State);
    }

    [Fact]
    public void AnOwnedRecipesPageShowsItsOpenViewAndAPageBoughtWithDnaTurnsOpen()
    {
        CreatorMachine machine = OpenCreator(OpenLab().BlobHolders[1]);
        // Bloop is owned from the start; the book sells the Splash page for its 10 DNA.
        TurnTo(machine, 1);
        Assert.True(PageIsOpen(machine));
        TurnTo(machine, 2);
        Assert.False(PageIsOpen(machine));
        Click(machine, "UnlockButton");
        Assert.True(ConfigDatabase.Instance.mRepices[1].Owned);
        Assert.Equal(0, Data.recipeSnippet);
        Assert.True(PageIsOpen(machine));
    }

    /// <summary>In the creator step, turning to the second recipe points at its unlock, and the unlock at its liquids.</summary>
    [Fact]
    public void TheCreatorTutorialGoesFromTheSecondRecipesPageToItsUnlockAndItsLiquids()
    {
        BlobHolderManager lab = OpenLab();
        Profile.Instance.tutorialState = TutorailStates.laborCreator;
        CreatorMachine machine = OpenCreator(lab.BlobHolders[1]);
        TurnTo(machine, 2);
        Host.Run(0.5f);
        Assert.Equal("TutorialPopup", GuiPanelManager.Instance.GetTopPopup());
        Assert.True(Highlighted(machine.GetComponentsInChildren<PageRight>().Single().unlockButton.transform));
        Click(machine, "UnlockButton");
        // Splash is three blue.
        Assert.True(Highlighted(Child<Button>(machine, "VialButton2")));
    }

    [Fact]
    public void ASwipeOnTheCarouselSnapsToTheNextGlass()
    {
        BlobHolderManager lab = OpenLab();
        Assert.Same(lab.BlobHolders[0], lab.selectedGlass);
        // Most of a glass's width to the left: the next glass is then the nearest to the centre.
        Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Host.Drag(lab.BlobHolders[0].gameObject, from, from - new Vector2(80f, 0f));
        Host.Run(0.5f);
        Assert.Same(lab.BlobHolders[1], lab.selectedGlass);
        Assert.Equal(lab.transform.position.x, lab.BlobHolders[1].transform.position.x, 3);
    }

    [Fact]
    public void ANewGlassCostsOneHundredPlusFiftyForEachGlassBeyondTwoAtMostThreeHundred()
    {
        BlobHolderManager lab = OpenLab();
        // The button by the token count opens the shop at its tokens.
        Click(lab.transform.parent, "TokenShopButton");
        Assert.True(Child<Transform>(ShopPopupPanel.Instance, "reviveTokken").gameObject.activeSelf);
        BlobHolder slot = lab.BlobHolders.Last();
        Assert.Equal("150", Price(slot));
        Tap(slot);
        Assert.True(Child<Transform>(ShopPopupPanel.Instance, "coin").gameObject.activeSelf);
        Assert.Equal(HolderState.None, slot.State);

        Profile.Instance.AddCoin(150);
        Tap(slot);
        Assert.Equal(0, Data.coin);
        Assert.Equal(HolderState.Empty, slot.State);
        Assert.Equal(4, ProtectedPlayerPrefs.GetInt("numberOfBlobHolders", 0));
        Assert.Equal("200", Price(lab.BlobHolders.Last()));

        foreach (var glassesAndPrice in new[] { Tuple.Create(1, "100"), Tuple.Create(7, "300") })
        {
            Data.numberOfBlobHolders = glassesAndPrice.Item1;
            Click(lab.transform.parent, "BackButton");
            Click(UnityEngine.Object.FindObjectOfType<MainMenuPanelController>(), "LabButton");
            Assert.Equal(glassesAndPrice.Item2, Price(lab.BlobHolders.Last()));
        }
    }

    [Fact]
    public void FeedingAHungryCreatureItsLiquidRefillsItAndTheUpgradeRaisesEveryMaximum()
    {
        BlobHolderManager lab = OpenLab();
        BlobHolder bloop = lab.BlobHolders[0];
        FeederMachine feeder = FeederMachine.instance;
        // Three below its maximum Bloop asks for green; blue is spent and does not count.
        Assert.True(bloop.needFood.activeSelf);
        Click(feeder, "VialButton2");
        Assert.Equal(4f, Data.blueLiquid);
        Assert.Equal(0, bloop.mBlob.nextFeedCount);
        Click(feeder, "VialButton1", 3);
        Assert.Equal(7f, Data.greenLiquid);
        Assert.Equal(5, ProtectedPlayerPrefs.GetInt("energy_0", -1));
        Assert.False(bloop.needFood.activeSelf);
        Click(feeder, "VialButton1");
        Assert.Equal(7f, Data.greenLiquid);
        // The glass button hides the selected glass, to show its creature bare.
        Click(lab.transform.parent, "GlassButton");
        Assert.False(Child<Transform>(bloop, "glass").gameObject.activeSelf);

        Profile.Instance.AddCoin(150);
        Click(feeder, "UpgradeButton");
        Assert.Equal(0, Data.coin);
        Assert.Equal(new[] { 15f, 15f, 20f, 15f, 15f }, new[] { Data.maxGreenLiquid, Data.maxBlueLiquid, Data.maxBlackLiquid, Data.maxRedLiquid, Data.maxWhiteLiquid });
        Assert.Equal(200, Data.liquidUpgradePrice);
        Assert.Equal(2, ProtectedPlayerPrefs.GetInt("currentLiquidLevel", 0));
        // The creator machine sells the same upgrade.
        CreatorMachine machine = OpenCreator(lab.BlobHolders[1]);
        Profile.Instance.AddCoin(200);
        Click(machine, "UpgradeButton");
        Assert.Equal(20f, Data.maxGreenLiquid);
        Assert.Equal(250, Data.liquidUpgradePrice);
    }

    [Fact]
    public void LiquidsNeverExceedTheirMaximumAndInfiniteLiquidSpendsNothing()
    {
        OpenLab();
        Data.greenLiquid = 25f;
        Assert.Equal(10f, Data.greenLiquid);
        Assert.True(Profile.Instance.AddLiquid(2, 8));
        Assert.Equal(10f, Data.blueLiquid);
        Assert.False(Profile.Instance.AddLiquid(2, 1));

        Data.redLiquid = 0f;
        Assert.False(Profile.Instance.UseLiquid(4));
        Assert.Equal("Shop Popup", GuiPanelManager.Instance.GetTopPopup());

        Data.infiniteLiquid = true;
        Assert.True(Profile.Instance.UseLiquid(4));
        Assert.Equal(0f, Data.redLiquid);
        Assert.Equal("∞", Child<Text>(FeederMachine.instance, "Stock4").text);
    }

    [Fact]
    public void ARunSpendsOneEnergyAndAtZeroTheEnergyPopupSellsItForCoins()
    {
        GameWorld.Start();
        Profile.Instance.tutorialState = TutorailStates.end;
        ProtectedPlayerPrefs.SetInt("energy_0", 0);
        Press(UnityEngine.Object.FindObjectOfType<MainMenuPanelController>(), "PlayButton");
        LevelPackSelectorPanel.Instance.worldButtons[0].GetComponent<Button>().onClick.Invoke();
        Assert.True(Host.RunUntil(() => GuiPanelManager.Instance.GetCurrentlyOpenPanelID() == "LevelSelectorPanel", 10f));
        Button level = LevelButtonManager.Instance.initializedLevelButtons["w1_l01"].GetComponent<Button>();

        level.onClick.Invoke();
        Assert.Equal("Energy Popup", GuiPanelManager.Instance.GetTopPopup());
        // The map stays, and the loader itself refuses the level too.
        Assert.False(Host.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Loading, 5f));
        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().name);
        Assert.False(LevelLoader.LoadLevel("w1_l01", 1, 0));
        Profile.Instance.AddCoin(ConfigDatabase.Instance.energyPrice);
        Press(UnityEngine.Object.FindObjectOfType<EnergyPopupController>(), "CoinButton");
        Assert.Equal(0, Data.coin);
        Assert.Equal(5, ProtectedPlayerPrefs.GetInt("energy_0", -1));
        // The bought energy starts the run, which takes one and restarts the refill clock.
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Game", 20f));
        Assert.Equal(4, ProtectedPlayerPrefs.GetInt("energy_0", -1));
        Assert.InRange(new TimeSpan(ProtectedPlayerPrefs.GetLong("NextEnergy_0", 0) - DateTime.Now.Ticks).TotalMinutes, 4.5, 5);
    }

    [Fact]
    public void EnergyRefillsOneAnIntervalAlsoForTimeAwayUpToTheRecipesMaximum()
    {
        BlobHolder bloop = OpenLab().BlobHolders[0];
        // Due now: the glass adds one and schedules the next one nextEnergyTime (5) minutes on.
        bloop.mBlob.nextEnergyTime = new TimeSpan(DateTime.Now.Ticks - 1);
        Host.Step();
        Assert.Equal(3, ProtectedPlayerPrefs.GetInt("energy_0", -1));
        Assert.InRange(new TimeSpan(ProtectedPlayerPrefs.GetLong("NextEnergy_0", 0) - DateTime.Now.Ticks).TotalMinutes, 4.9, 5);

        // Twelve minutes past due on the next load: one for the due time and one per full interval.
        ProtectedPlayerPrefs.SetInt("energy_0", 1);
        ProtectedPlayerPrefs.SetLong("NextEnergy_0", DateTime.Now.AddMinutes(-12).Ticks);
        Profile.Instance.PopulateOwnedBlobsList();
        Assert.Equal(4, Data.OwnBlobs[0].energy);
        // The cycle goes on: the next one is due 15 minutes after the missed one, 3 from now.
        Assert.InRange(new TimeSpan(ProtectedPlayerPrefs.GetLong("NextEnergy_0", 0) - DateTime.Now.Ticks).TotalMinutes, 2.9, 3);
        // An hour away fills it only to Bloop's maximum; nothing is caught up during the tutorial.
        ProtectedPlayerPrefs.SetLong("NextEnergy_0", DateTime.Now.AddHours(-1).Ticks);
        Profile.Instance.tutorialState = TutorailStates.levelSelect;
        Profile.Instance.PopulateOwnedBlobsList();
        Assert.Equal(4, Data.OwnBlobs[0].energy);
        Profile.Instance.tutorialState = TutorailStates.end;
        Profile.Instance.PopulateOwnedBlobsList();
        Assert.Equal(5, Data.OwnBlobs[0].energy);
    }

    [Fact]
    public void ARunBelowFullEnergyKeepsTheRunningRefillClock()
    {
        GameWorld.Start();
        Profile.Instance.tutorialState = TutorailStates.end;
        ProtectedPlayerPrefs.SetInt("energy_0", 3);
        long due = DateTime.Now.AddMinutes(2).Ticks;
        ProtectedPlayerPrefs.SetLong("NextEnergy_0", due);
        LevelSelectTests.OpenWorld(0);
        Assert.True(LevelSelectTests.PressLevel("w1_l01"));
        Assert.Equal(2, ProtectedPlayerPrefs.GetInt("energy_0", -1));
        Assert.Equal(due, ProtectedPlayerPrefs.GetLong("NextEnergy_0", 0));
    }

    /// <summary>Starts the game after the tutorial and opens the lab's glass carousel from the main menu.</summary>
    private static BlobHolderManager OpenLab()
    {
        GameWorld.Start();
        Profile.Instance.tutorialState = TutorailStates.end;
        Click(UnityEngine.Object.FindObjectOfType<MainMenuPanelController>(), "LabButton", 1, 0.5f);
        return BlobHolderManager.blobHolderManager;
    }

    /// <summary>Taps the empty glass to select it, and again to open the creator machine that fills it.</summary>
    private static CreatorMachine OpenCreator(BlobHolder glass)
    {
        Tap(glass);
        Tap(glass);
        return LaborPanel.Instance.creatorMachine;
    }

    private static void Tap(BlobHolder glass)
    {
        glass.GetComponent<Button>().onClick.Invoke();
        Host.Run(0.5f);
    }

    /// <summary>Turns the book's pages, one swipe each, until the paper is open.</summary>
    private static void TurnTo(CreatorMachine machine, int paper)
    {
        BookPro book = machine.recipeBook.book;
        while (book.currentPaper != paper)
        {
            book.Flip(paper > book.currentPaper);
        }
        Host.Step();
    }

    /// <summary>Whether the right page in view shows its open (unlocked) view.</summary>
    private static bool PageIsOpen(CreatorMachine machine)
    {
        return Child<Transform>(machine.GetComponentsInChildren<PageRight>().Single(), "unlockedPage").gameObject.activeSelf;
    }

    /// <summary>The tutorial lifts what it points at above the rest with a sorting Canvas.</summary>
    private static bool Highlighted(Component target)
    {
        return target.GetComponent<Canvas>() != null;
    }

    private static void Click(Component parent, string button, int times = 1, float wait = 1f)
    {
        for (int i = 0; i < times; i++)
        {
            Press(parent, button);
        }
        Host.Run(wait);
    }

    private static T Child<T>(Component parent, string name) where T : Component
    {
        return parent.GetComponentsInChildren<T>(true).First(c => c.name == name);
    }

    private static string Price(BlobHolder slot)
    {
        return Child<Text>(slot, "price").text;
    }
}
