using System;
using System.IO;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh world for each test: the engine stand-in reset, a new data folder, the player's scenes and
/// prefabs registered. Start runs the game as the player does, up to the main menu.
/// </summary>
public static class GameWorld
{
    public static string DataDir { get; private set; }

    public static void Fresh(string dataDir = null)
    {
        DataDir = dataDir ?? Directory.CreateTempSubdirectory("game-test-").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        // The online-levels server is never the game's fixed address: without a test's own server,
        // a closed loopback port.
        if (Environment.GetEnvironmentVariable("LEVEL_SERVER") == null)
        {
            Environment.SetEnvironmentVariable("LEVEL_SERVER", "127.0.0.1:9:9");
        }
        Host.Reset();
        Scenes.Register();
    }

    public static void Start(string dataDir = null)
    {
        Fresh(dataDir);
        Host.LoadFirstScene();
        Assert.True(Host.RunUntil(Program.MainMenuIsUp, 30f), "the main menu did not come up");
    }
}
