using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh world for each test: the engine stand-in reset, a new data folder, the player's scenes and
/// prefabs registered. Start runs the game as the player does, up to the main menu. The rest are the
/// small helpers the test files share.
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

    public static PlayerData Data
    {
        get { return Profile.Instance.GetPlayerData(); }
    }

    /// <summary>The running creature, or null between runs.</summary>
    public static CharacterMover Character
    {
        get { return CharacterHandler.Instance == null ? null : CharacterHandler.Instance.ActualCharacter; }
    }

    /// <summary>Taps the shown button of that name under parent and runs a frame.</summary>
    public static void Press(Component parent, string button)
    {
        parent.GetComponentsInChildren<Button>().Single(b => b.name == button).onClick.Invoke();
        Host.Step();
    }

    /// <summary>Types the text into the field and ends the edit, as the player does.</summary>
    public static void Enter(InputField field, string text)
    {
        field.text = text;
        field.onEndEdit.Invoke(text);
        Host.Step();
    }

    /// <summary>Waits through the loading screen for the new run's creature, past its first immortal second.</summary>
    public static CharacterMover AwaitRun()
    {
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Loading, 5f), "no loading screen");
        Assert.True(Host.RunUntil(() => Character != null, 20f), "the run did not start");
        Host.Run(1.2f);
        return Character;
    }

    /// <summary>The creature touches the collider, first landing on its top when asked (the follow camera keeps up).</summary>
    public static void Touch(Component target, bool landOnTop = false)
    {
        Collider2D other = target.GetComponent<Collider2D>();
        if (landOnTop)
        {
            Character.transform.position = new Vector3(other.bounds.center.x, other.bounds.max.y + 0.8f, 0f);
            Transform camera = Camera.main.transform;
            camera.position = new Vector3(Character.transform.position.x, camera.position.y, camera.position.z);
        }
        Host.Contact(Character.GetComponent<CircleCollider2D>(), other);
        Host.Step();
    }

    /// <summary>What the game logs while action runs.</summary>
    public static string Logged(Action action)
    {
        TextWriter stdout = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(stdout);
        }
        return log.ToString();
    }
}
