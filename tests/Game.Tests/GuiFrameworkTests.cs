/*
 * Checks the panel manager in the main menu: opening a panel with a message hides the previous
 * panel and fills the new one from the message, a popup stacks over the open panel without hiding
 * it, and the back key closes popups before it goes back a panel.
 */
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>The ALLETOR panel manager in the main menu (its scene-to-scene messenger: LevelSelectTests).</summary>
public class GuiFrameworkTests
{
    [Fact]
    public void PanelOpensWithItsMessageAPopupStacksOverItAndBackReturns()
    {
        GameWorld.Start();
        GuiPanelManager gui = GuiPanelManager.Instance;
        Assert.IsType<DashPanelManager>(gui);

        // The message is a dictionary keyed by object; its levelName "Tower;abc" reaches the
        // panel's input field as "Tower".
        gui.OpenPanel("LevelDescriptionPanel", new Dictionary<object, object> { { "levelName", "Tower;abc" }, { "Author", "Ann" } });
        Host.Step();
        LevelDescriptionPanelController description = Object.FindObjectOfType<LevelDescriptionPanelController>();
        Assert.Equal("LevelDescriptionPanel", gui.GetCurrentlyOpenPanelID());
        Assert.Equal("Main Menu panel", gui.GetPreviousPanelID());
        // The panel left behind stays loaded but inactive, which is what lets BackToPreviousPanel
        // show it again.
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

        // Returns true here because a previous panel was recorded when the description panel
        // opened.
        Assert.True(gui.BackToPreviousPanel());
        Host.Step();
        Assert.Equal("Main Menu panel", gui.GetCurrentlyOpenPanelID());
        Assert.False(description.gameObject.activeSelf);
    }
}
