/*
 * Runs the start from splash to the main menu and checks that reloading the menu scene does not
 * duplicate the persistent managers. It also checks that a second start on the same data directory
 * is logged as a later launch, not a first one.
 */
using System.Linq;
using ALLETOR.GuiManager;
using Protection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The start, from splash to the main menu, as the player runs it.</summary>
public class StartTests
{
    [Fact]
    public void SplashLeadsToOneMainMenuWithItsSingletonsAndTheFirstLaunchDate()
    {
        GameWorld.Start();

        Assert.Equal("mainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal("Main Menu panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        Assert.True(ProtectedPlayerPrefs.HasKey("date_of_first_launch"));
        AssertOneOfEach();

        // A second load of the menu scene must keep exactly one of each manager.
        SceneManager.LoadScene("mainMenu");
        Assert.True(Host.RunUntil(Program.MainMenuIsUp, 10f));
        AssertOneOfEach();
    }

    [Fact]
    public void SecondStartWithTheSameDataLogsTheLaunchDay()
    {
        GameWorld.Start();
        Host.ApplicationQuit();
        string dataDir = GameWorld.DataDir;

        // Only the second start's log is captured, so the first start's first-launch entry cannot
        // appear in it.
        string log = GameWorld.Logged(() => GameWorld.Start(dataDir));
        Assert.Contains("launch-on-day-X", log);
        Assert.DoesNotContain("first-launch", log);
    }

    private static void AssertOneOfEach()
    {
        Assert.Single(Object.FindObjectsOfType<Profile>());
        Assert.Single(Object.FindObjectsOfType<PluginManager>());
        Assert.Single(Object.FindObjectsOfType<OnlineLevelManager>());
    }
}
