/*
 * Drives the menu's world map and level map into levels, checking energy spending, star and coin
 * gates, and how the loading scene handles messages meant for the next scene. OpenWorld,
 * PressLevel and BackToTheMap are internal so other test classes can share them; LabTests calls
 * OpenWorld and PressLevel. Each test begins with GameWorld.Start, so no saved stars, coins or
 * energy carry over from one test to the next. Panel changes and scene loads finish over frames,
 * so every step waits on a condition with a time limit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ALLETOR.GuiManager;
using ALLETOR.Messenger;
using Protection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static GameWorld;

/// <summary>From the menu's world and level map into a level, through the loading screen, and the gates.</summary>
public class LevelSelectTests
{
    private static string OpenPanel
    {
        get { return GuiPanelManager.Instance.GetCurrentlyOpenPanelID(); }
    }

    /// <summary>The selected creature's energy.</summary>
    private static int Energy
    {
        // The key follows the selected creature's id, so selected id 0 reads "energy_0", the key
        // LabTests uses; a missing key reads as 5.
        get { return ProtectedPlayerPrefs.GetInt("energy_" + Profile.Instance.GetPlayerData().selectedBlobId, 5); }
        set { ProtectedPlayerPrefs.SetInt("energy_" + Profile.Instance.GetPlayerData().selectedBlobId, value); }
    }

    /// <summary>Main menu Play, then the world's button; returns once its level map is open.</summary>
    internal static void OpenWorld(int world)
    {
        // Play is pressed only when not already on the pack selector, so the helper also works
        // once the world list is showing.
        if (OpenPanel != "LevelPackSelectorPanel")
        {
            Press(Object.FindObjectOfType<MainMenuPanelController>(), "PlayButton");
        }
        LevelPackSelectorPanel.Instance.worldButtons[world].GetComponent<Button>().onClick.Invoke();
        // The world button changes panel over several frames, so this waits up to 10 seconds, then
        // half a second more for the map to settle.
        Assert.True(Host.RunUntil(() => OpenPanel == "LevelSelectorPanel", 10f));
        Host.Run(0.5f);
    }

    /// <summary>The results' MainMenu button; returns once the main menu shows the level map again.</summary>
    internal static void BackToTheMap(ResultsPanelController results)
    {
        Press(results, "MainMenu");
        // The scene switch comes before the panel opens, so both conditions are checked together
        // rather than the scene name alone.
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.MainMenu && OpenPanel == "LevelSelectorPanel", 20f));
        Host.Run(0.5f);
    }

    /// <summary>Presses the level's button; true when the blob's trip ends on the loading screen.</summary>
    internal static bool PressLevel(string level)
    {
        LevelButtonManager.Instance.initializedLevelButtons[level].GetComponent<Button>().onClick.Invoke();
        // Gives false after 5 seconds without the loading scene, as a gated level does, leaving
        // the map and the energy untouched.
        return Host.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Loading, 5f);
    }

    /// <summary>As the pause panel's map button leaves a level: through the loading scene back to a menu panel.</summary>
    [Fact]
    public void LoadingScreenLoadsTheNamedSceneAndPassesTheOtherMessagesOnOnce()
    {
        GameWorld.Start();
        Hashtable gui = new Hashtable { { "OpenPanel", "LevelPackSelectorPanel" } };
        // LevelToLoad goes to the next scene and names what the loading scene loads afterwards;
        // the GUI message is the default one the main menu reads.
        Messenger.Instance.SendMessageToNextScene(new Hashtable { { "LevelToLoad", Scenes.MainMenu } });
        Messenger.Instance.SendDefaultMessage("GUI", gui);
        List<string> loaded = new List<string>();
        // Records every load from here on, so the later check proves the loading scene and the
        // main menu each loaded once, in that order.
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        TransitionEffectHandler.LoadSceneWithTransition(Scenes.Loading);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Loading, 5f));
        Host.Step();

        string hint = Object.FindObjectOfType<LoadingScene>().hintText.GetComponent<Text>().text;
        // The hint shown must be one of the five localized strings ID_HINT_1 to ID_HINT_5.
        Assert.Contains(hint, Enumerable.Range(1, 5).Select(i => LocalizationManager.Instance.GetString("ID_HINT_" + i)));
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.MainMenu && OpenPanel != null, 10f));
        Assert.Equal(new[] { Scenes.Loading, Scenes.MainMenu }, loaded);
        Assert.Equal("LevelPackSelectorPanel", OpenPanel);
        // After delivery the GUI message can still be read, and it is the same Hashtable instance
        // that was sent.
        Assert.Same(gui, Messenger.Instance.ReceiveMessage("GUI").Single());

        TransitionEffectHandler.LoadSceneWithTransition(Scenes.MainMenu);
        // A second load of the main menu must not open the pack selector again: the default
        // message is passed on only once.
        Assert.True(Host.RunUntil(Program.MainMenuIsUp, 10f), "the message was received again after the following load");
        Assert.Empty(Messenger.Instance.ReceiveMessageFromPreviousScene());

        // Two messages repeating a panel message's key: the later one is given.
        foreach (string name in new[] { "Old;1", "Tower;abc" })
        {
            Messenger.Instance.SendDefaultMessage("GUI", new Hashtable { { "OpenPanel", "LevelDescriptionPanel" }, { "OpenPanelMessage", new Hashtable { { "levelName", name } } } });
        }
        TransitionEffectHandler.LoadSceneWithTransition(Scenes.MainMenu);
        Assert.True(Host.RunUntil(() => OpenPanel == "LevelDescriptionPanel", 10f));
        // "Tower" comes from the second message, "Tower;abc", so the later of the two wins.
        Assert.Equal("Tower", Object.FindObjectOfType<LevelDescriptionPanelController>().GetComponentInChildren<InputField>().text);
    }

    [Fact]
    public void WorldNeedsItsStarsAndALevelButtonSpendsEnergyOnTheWayIntoTheLevel()
    {
        GameWorld.Start();
        Press(Object.FindObjectOfType<MainMenuPanelController>(), "PlayButton");
        WorldButton world2 = LevelPackSelectorPanel.Instance.worldButtons[1];
        // With no stars the second world's button is disabled, and calling OpenPack directly still
        // leaves the pack selector open after 3 seconds.
        Assert.False(world2.GetComponent<Button>().interactable);
        world2.OpenPack();
        Host.Run(3f);
        Assert.Equal("LevelPackSelectorPanel", OpenPanel);
        Press(LevelPackSelectorPanel.Instance, "BlobButton");
        Assert.Equal("LaborContainer", OpenPanel);
        // The back key leaves the lab for the pack selector that opened it.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Press(LevelPackSelectorPanel.Instance, "BackButton");
        Assert.Equal("Main Menu panel", OpenPanel);

        OpenWorld(0);
        // One button is built for each level name configured for world 0, in the same order.
        Assert.Equal(ConfigDatabase.Instance.Levels[0].LevelNames, LevelButtonManager.Instance.initializedLevelButtons.Keys);
        int energy = Energy;
        Assert.True(PressLevel("w1_l02"));
        // The energy is spent when the level is pressed, before the run begins.
        Assert.Equal(energy - 1, Energy);
        AwaitRun();
        GIULevelData level = LevelManager.Instance.ActualLevel;
        // The level keeps its name, its number 2, world index 0 and the panel to return to.
        Assert.Equal(new object[] { "w1_l02", 2, 0, "LevelSelectorPanel" }, new object[] { level.levelName, level.levelNumber, level.worldIndex, level.backPanel });
    }

    [Fact]
    public void GateOpensWhenTheWorldsStarsReachItsTarget()
    {
        GameWorld.Start();
        for (int level = 1; level <= 5; level++)
        {
            // Levels 1 to 5 at 3 stars each give 5 × 3 = 15 stars, the target of gate 1.
            ProtectedPlayerPrefs.SetInt("w1_l0" + level + "_stars", 3);
        }
        OpenWorld(0);
        Assert.True(Object.FindObjectsOfType<LockGate>().Single(g => g.Index == 1).Unlocked);
        LevelButton first = LevelButtonManager.Instance.initializedLevelButtons["w1_l01"];
        Assert.True(first.star3.gameObject.activeSelf);
        // Level 6 has no saved stars, so even its first star stays hidden.
        Assert.False(LevelButtonManager.Instance.initializedLevelButtons["w1_l06"].star1.gameObject.activeSelf);
        Assert.True(PressLevel("w1_l11"));
    }

    /// <summary>
    /// Gate 1 (levels 11-20) needs 15 stars: its levels refuse and Next after level 10 is off until
    /// the gate is bought on the map.
    /// </summary>
    [Fact]
    public void BoughtGateOpensItsLevelsAndNextAfterTheLevelBeforeIt()
    {
        GameWorld.Start();
        Profile.Instance.tutorialState = TutorailStates.end;
        // 300 coins, which the gate purchase below spends down to 0.
        Profile.Instance.GetPlayerData().coin = 300;
        Energy = 5;
        OpenWorld(0);
        Assert.False(PressLevel("w1_l11"));
        Assert.Equal("LevelSelectorPanel", OpenPanel);
        Assert.Equal(5, Energy);

        Assert.True(PressLevel("w1_l10"));
        AwaitRun();
        ResultsPanelController results = PlayTests.Finish();
        Assert.False(results.nextButton.gameObject.activeSelf);
        // The results show the world's star count against the next gate's target of 15.
        Assert.Equal("0/15", results.nextGateStar.text);
        BackToTheMap(results);
        // Back on the map: its creature button opens the lab, and the back key returns.
        Press(LevelSelectorPanel.Instance, "BlobButton");
        Assert.Equal("LaborContainer", OpenPanel);
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Equal("LevelSelectorPanel", OpenPanel);

        LockGate gate = Object.FindObjectsOfType<LockGate>().Single(g => g.Index == 1);
        Assert.True(gate._UnlockButton.activeSelf);
        gate._UnlockButton.GetComponent<Button>().onClick.Invoke();
        Host.Step();
        // The gate's unlock button opens the shop, where the item named "Gate" sells it.
        Object.FindObjectsOfType<ShopItem>().Single(i => i.name == "Gate").BuyButton.onClick.Invoke();
        Host.Step();
        Assert.Equal(0, Profile.Instance.GetPlayerData().coin);
        Assert.True(gate.Unlocked);

        Assert.True(PressLevel("w1_l10"));
        AwaitRun();
        results = PlayTests.Finish();
        // Once the gate is bought, Next after level 10 shows and leads straight into level 11.
        Assert.True(results.nextButton.gameObject.activeSelf);
        Press(results, "Next");
        AwaitRun();
        Assert.Equal("w1_l11", LevelManager.Instance.ActualLevel.levelName);
    }
}
