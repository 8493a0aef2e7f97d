using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using ALLETOR.Messenger;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 4: the ALLETOR panel manager and the scene-to-scene messenger in the main menu.</summary>
public class GuiFrameworkTests
{
    [Fact]
    public void PanelOpensWithItsMessageAPopupStacksOverItAndBackReturns()
    {
        GameWorld.Start();
        GuiPanelManager gui = GuiPanelManager.Instance;
        Assert.IsType<DashPanelManager>(gui);

        gui.OpenPanel("LevelDescriptionPanel", new Dictionary<object, object> { { "levelName", "Tower;abc" }, { "Author", "Ann" } });
        Host.Step();
        LevelDescriptionPanelController description = Object.FindObjectOfType<LevelDescriptionPanelController>();
        Assert.Equal("LevelDescriptionPanel", gui.GetCurrentlyOpenPanelID());
        Assert.Equal("Main Menu panel", gui.GetPreviousPanelID());
        Assert.False(gui.GetLoadedPanelWithId("Main Menu panel").gameObject.activeSelf);
        Assert.Equal("Tower", description.GetComponentInChildren<InputField>().text);

        gui.OpenPopup("Shop Popup");
        GameObject shop = gui.GetLoadedPanelWithId("Shop Popup").gameObject;
        Assert.Equal("Shop Popup", gui.GetTopPopup());
        Assert.True(shop.activeSelf && description.gameObject.activeSelf);

        // The back key closes the top popup first, and only then goes back a panel.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Null(gui.GetTopPopup());
        Assert.False(shop.activeSelf);
        Assert.Equal("LevelDescriptionPanel", gui.GetCurrentlyOpenPanelID());

        Assert.True(gui.BackToPreviousPanel());
        Host.Step();
        Assert.Equal("Main Menu panel", gui.GetCurrentlyOpenPanelID());
        Assert.False(description.gameObject.activeSelf);
    }

    [Fact]
    public void AMessageToTheNextSceneIsReceivedThereOnceAndNotAfterTheFollowingLoad()
    {
        GameWorld.Start();

        // As the pause panel's map button leaves a level: through the loading scene back to a menu panel.
        Messenger.Instance.SendMessageToNextScene(new Hashtable { { "LevelToLoad", "mainMenu" } });
        Messenger.Instance.SendDefaultMessage("GUI", new Hashtable { { "OpenPanel", "Options Panel" } });
        List<string> loaded = new List<string>();
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        TransitionEffectHandler.LoadSceneWithTransition("loadingScene");
        Assert.True(Host.RunUntil(() => loaded.Contains("mainMenu") && GuiPanelManager.Instance.GetCurrentlyOpenPanelID() != null, 10f));
        Assert.Equal(new[] { "loadingScene", "mainMenu" }, loaded);
        Assert.Equal("Options Panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        Assert.Single(Messenger.Instance.ReceiveMessage("GUI"));

        TransitionEffectHandler.LoadSceneWithTransition("mainMenu");
        Assert.True(Host.RunUntil(Program.MainMenuIsUp, 10f), "the message was received again after the following load");
        Assert.Empty(Messenger.Instance.ReceiveMessageFromPreviousScene());
    }
}
