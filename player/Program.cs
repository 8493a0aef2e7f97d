using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

/// <summary>
/// The start: loads the first scene as Unity would and runs frames until the main menu is up,
/// printing what the game logs. Exits 0 when the main menu panel opened, 1 otherwise.
/// </summary>
public static class Program
{
    public const string MainMenuPanel = "Main Menu panel";

    public static int Main(string[] args)
    {
        // The online levels come from this machine (stubs/LevelServer's ports), never from the
        // game's fixed server address.
        if (System.Environment.GetEnvironmentVariable("LEVEL_SERVER") == null)
        {
            System.Environment.SetEnvironmentVariable("LEVEL_SERVER", "127.0.0.1:3201:3200");
        }
        Scenes.Register();
        Host.LoadFirstScene();
        bool up = Host.RunUntil(MainMenuIsUp, 30f);
        Host.ApplicationQuit();
        Debug.Log(up ? "Main menu is up." : "The main menu did not come up.");
        return up ? 0 : 1;
    }

    public static bool MainMenuIsUp()
    {
        return SceneManager.GetActiveScene().name == Scenes.MainMenu && GuiPanelManager.Instance != null
            && GuiPanelManager.Instance.GetCurrentlyOpenPanelID() == MainMenuPanel;
    }
}
