/*
 * Tests own-level building, sharing by code, toplist downloads, rating uploads, reward chests and
 * name checks, each against a LevelServer listening on two loopback ports. The constructor finds
 * free ports, starts the server and sets LEVEL_SERVER so that games started later in the test
 * reach it; Dispose stops the server and clears the variable. Tests drive the game through
 * GameWorld and Host, and Await steps frames in real time while server replies arrive. ShareRocket
 * is the common setup: it stores a built-in level as an own level, shares it and returns its id,
 * which later starts then download, rate or find in the toplists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ALLETOR.GuiManager;
using Protection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Own levels, share and import, online levels and competition, each against the level
/// server's stand-in on loopback (a new one per test, LEVEL_SERVER pointing the game at it).
/// </summary>
public class OnlineLevelTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so each test gets its own server and
    /// its own ports.
    /// </summary>
    private readonly LevelServer server = new LevelServer();

    public OnlineLevelTests()
    {
        // Port 0 lets the OS pick a free port; the listeners are stopped again at once so the
        // server can bind those ports itself.
        var upload = new TcpListener(IPAddress.Loopback, 0);
        var download = new TcpListener(IPAddress.Loopback, 0);
        upload.Start();
        download.Start();
        int up = ((IPEndPoint)upload.LocalEndpoint).Port, down = ((IPEndPoint)download.LocalEndpoint).Port;
        upload.Stop();
        download.Stop();
        server.Start(up, down);
        Environment.SetEnvironmentVariable("LEVEL_SERVER", "127.0.0.1:" + up + ":" + down);
    }

    public void Dispose()
    {
        server.Stop();
        // Setting null removes the variable from the process environment.
        Environment.SetEnvironmentVariable("LEVEL_SERVER", null);
    }

    [Fact]
    public void TheNicknameIsAskedForAndANewLevelWithAUniqueNameIsBuiltAndListed()
    {
        GameWorld.Start();
        // Without the unlock stars the own-levels panel would not lead to building.
        WinOwnLevelsStars();
        GuiPanelManager.Instance.OpenPanel("OwnLevels Panel");
        // With no nickname stored yet, opening the panel puts the name popup on top first.
        Assert.Equal("Input Name Popup", GuiPanelManager.Instance.GetTopPopup());
        EnterNickname("Ann");
        Assert.Equal("Ann", PlayerPrefs.GetString("nickName", ""));

        GameWorld.Press(OwnLevelPanelController.Instance, "NewLevelButton");
        BuildLevel("Rocket");
        // Building loads the Game scene in edit mode; this allows up to 20 s of game time for it.
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Game" && GameStateController.Instance.SceneMode == SceneMode.Edit, 20f));
        GameWorld.Press(LevelCanvas.Instance, "save");
        // Going through the main menu scene again makes the own-levels list read the saved level
        // back.
        SceneManager.LoadScene("mainMenu");
        Assert.True(Host.RunUntil(Program.MainMenuIsUp, 10f));

        GuiPanelManager.Instance.OpenPanel("OwnLevels Panel");
        // Assert.Single fails unless exactly one item is listed, and returns it.
        LevelEditorItem item = Assert.Single(Object.FindObjectsOfType<LevelEditorItem>());
        Assert.Equal("Rocket", item.level.name);
        Assert.Equal("Ann", item.level.by);
        GameWorld.Press(OwnLevelPanelController.Instance, "NewLevelButton");
        // The same name a second time is refused with the ID_LEVEL_EXISTS message instead of a new
        // build.
        BuildLevel("Rocket");
        MessagePopupController message = Object.FindObjectOfType<MessagePopupController>();
        Assert.Equal(LocalizationManager.Instance.GetString("ID_LEVEL_EXISTS"), message.messageBox.text);

        GameWorld.Press(message, "CloseButton");
        GameWorld.Press(Object.FindObjectOfType<LevelDescriptionPanelController>(), "BackButton");
        Assert.Equal("OwnLevels Panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        // Invoking the item's button as a tap would opens its description; one step lets the panel
        // fill its name field.
        item.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Host.Step();
        Assert.Equal("Rocket", Object.FindObjectOfType<LevelDescriptionPanelController>().GetComponentInChildren<UnityEngine.UI.InputField>().text);
        GameWorld.Press(Object.FindObjectOfType<LevelDescriptionPanelController>(), "BackButton");
        GameWorld.Press(OwnLevelPanelController.Instance, "BackButton");
        Assert.Equal("Main Menu panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
    }

    [Fact]
    public void ASharedLevelsCodeReadInAFreshDataFolderDownloadsTheSameLevel()
    {
        GameWorld.Start();
        // The code's texture is taken now, before the next Start replaces the scene it belongs to.
        string id = ShareRocket(out byte[] level);
        Texture2D code = (Texture2D)Object.FindObjectOfType<QrCodeManager>().QR_code.texture;
        string log = GameWorld.Logged(() =>
        {
            GameWorld.Press(SharePanelController.Instance, "ShareButton");
            Host.Run(0.2f);
        });
        // With no share sheet, the share path only logs the screenshot it would have shared.
        Assert.Contains("NativeShare: not shared (no share sheet here): " + Path.Combine(GameWorld.DataDir, "screenshot.png"), log);
        GameWorld.Press(SharePanelController.Instance, "BackButton");
        Assert.Equal("LevelDescriptionPanel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());

        // Start with no argument begins in a fresh data folder, so the level can only come from
        // the server.
        GameWorld.Start();
        GuiPanelManager.Instance.OpenPanel("OnlineLevels Panel");
        GameWorld.Press(OnlineCompetitionPanelController.Instance, "QRCodeButton");
        Assert.Equal("Share Panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
        QrCodeManager reader = Object.FindObjectOfType<QrCodeManager>();
        // The reader decodes the captured texture as if the camera had seen it; Await then waits
        // for the download reply.
        Assert.True(reader.GetComponent<CodeReader>().Decode(code));
        Await(() => reader.successCheck.activeSelf);

        Assert.Equal(new[] { id, "Rocket", "Ann" }, new[] { reader.LevelId.text, reader.LevelName.text, reader.CreatorName.text });
        // The download saved the level; Save writes it again from what the code brought.
        string file = Path.Combine(GameWorld.DataDir, "Rocket;" + id + ".bytes");
        // Deleting the downloaded copy makes the next check read only what Save writes.
        File.Delete(file);
        GameWorld.Press(SharePanelController.Instance, "SaveButton");
        Assert.Equal(level, File.ReadAllBytes(file));
    }

    [Fact]
    public void AToplistLevelDownloadsOpensAndItsRatingIsKeptAfterTheRun()
    {
        GameWorld.Start();
        ShareRocket(out byte[] level);

        GameWorld.Start();
        // The start requests the toplist; wait until the shared level is its single entry.
        Await(() => OnlineLevelManager.Instance.TopLevels.Count == 1);
        GuiPanelManager.Instance.OpenPanel("OnlineLevels Panel");
        GameWorld.Press(OnlineCompetitionPanelController.Instance, "TopLevelsTab");
        LevelEditorItem item = Assert.Single(Object.FindObjectsOfType<LevelEditorItem>());
        Assert.Equal(new[] { "Rocket", "Ann" }, new[] { item.level.name, item.level.by });
        item.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        // Downloaded levels are stored as name;id.bytes in the data folder.
        string file = Path.Combine(GameWorld.DataDir, "Rocket;" + item.level._id + ".bytes");
        Await(() => File.Exists(file));
        Assert.Equal(level, File.ReadAllBytes(file));
        // The downloaded tab lists it now.
        GameWorld.Press(OnlineCompetitionPanelController.Instance, "DownloadedTab");
        item = Assert.Single(Object.FindObjectsOfType<LevelEditorItem>());
        item.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Host.Step();
        Assert.Equal("LevelDescriptionPanel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());

        GameWorld.Press(Object.FindObjectOfType<LevelDescriptionPanelController>(), "PlayButton");
        GameWorld.AwaitRun();
        // A level run from the online lists has levelNumber -1.
        Assert.Equal(-1, LevelManager.Instance.ActualLevel.levelNumber);
        GameWorld.Touch(LevelManager.Instance.FinalPoint);
        Assert.True(Host.RunUntil(() => GuiPanelManager.Instance.GetCurrentlyOpenPanelID() == "Results Panel", 5f));
        ResultsPanelController results = Object.FindObjectOfType<ResultsPanelController>();
        Assert.True(results.rateLevel.activeSelf);
        GameWorld.Press(results, "Rate3");
        // The stored rating entry is the id, the rating and 10, ending with '*', here "id,3,10*".
        Assert.Equal(item.level._id + ",3,10*", Profile.Instance.GetPlayerData().ratedLevels);
        // After rating, the game returns to the main menu with the level's description open,
        // within 20 s.
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "mainMenu" && GuiPanelManager.Instance.GetCurrentlyOpenPanelID() == "LevelDescriptionPanel", 20f));
    }

    [Fact]
    public void RatingsAreSentOnceADayAndTheDaysBestComeBackAsTheDailyThree()
    {
        GameWorld.Start();
        string id = ShareRocket(out _);
        // As a rating of 3 leaves it (see the test above); the first start already sent the day's stats.
        Profile.Instance.GetPlayerData().ratedLevels = id + ",3,10*";
        Profile.Instance.Save();
        string dir = GameWorld.DataDir;

        GameWorld.Start(dir);
        Assert.Equal(id + ",3,10*", Profile.Instance.GetPlayerData().ratedLevels);
        string once = Profile.Instance.GetPlayerData().once;
        // Moving the last upload back one day makes the next start send the stored ratings again.
        Profile.Instance.GetPlayerData().lastUploadTimestamp -= TimeSpan.TicksPerDay;
        Profile.Instance.Save();

        // A day later the start sends them, and the reply's once replaces the player's.
        GameWorld.Start(dir);
        // The send empties the stored ratings as soon as the start runs.
        Assert.Equal("", Profile.Instance.GetPlayerData().ratedLevels);
        Await(() => Profile.Instance.GetPlayerData().once != once);
        // The next start's toplist has the level among the day's best, saved and ranked first.
        GameWorld.Start(dir);
        // Waits for the daily-best list to hold the level with its score of 3.
        Await(() => OnlineLevelManager.Instance.DailyBestLevels.Any(m => m._id == id && m.score == 3));
        GuiPanelManager.Instance.OpenPanel("OnlineLevels Panel");
        Assert.Contains(Object.FindObjectsOfType<LevelEditorItem>(), item => item.level._id == id && item.rankImage.sprite != null && item.rankImage.sprite.name == "Rank1");
        Assert.True(File.Exists(Path.Combine(dir, "Rocket;" + id + ".bytes")));
    }

    [Fact]
    public void ARewardChestOpensOncePerDay()
    {
        GameWorld.Start();
        GuiPanelManager.Instance.OpenPanel("OnlineLevels Panel");
        // The competition countdown's first frame clears the daily stars and starts a day's round.
        Host.Step();
        Host.Step();
        // A round lasts a day, so right after it starts the timer reads 23:59 and some seconds.
        Assert.StartsWith("23:59:", OnlineCompetitionPanelController.Instance.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "timer").text);
        // Five stars won on online levels today: enough for the first chest.
        Profile.Instance.GetPlayerData().dailyPurplestar = 5;
        int coins = Profile.Instance.GetPlayerData().coin;

        OpenChest();
        Assert.Equal(coins + 50, Profile.Instance.GetPlayerData().coin);
        // A second opening on the same day adds nothing: the coins stay at +50.
        OpenChest();
        Assert.Equal(coins + 50, Profile.Instance.GetPlayerData().coin);
        // A day after the opening:
        ProtectedPlayerPrefs.SetLong("rewardContainer_lastTime_opened0", DateTime.Now.AddDays(-1).ToBinary());
        // This time a video doubles the rewards.
        OpenChest(true);
        // The first opening gave 50; doubled by the video this one gives 100, for 150 in all.
        Assert.Equal(coins + 150, Profile.Instance.GetPlayerData().coin);
    }

    [Fact]
    public void NicknamesOfNoOrMoreThanTwelveCharactersWithASemicolonOrAListedWordAreRefused()
    {
        GameWorld.Start();
        GuiPanelManager.Instance.OpenPanel("OwnLevels Panel");
        InputName input = Object.FindObjectOfType<InputName>();
        // Refused in turn: empty, thirteen characters, a semicolon and a listed word; each name is
        // the assertion's message.
        foreach (string name in new[] { "", "ThirteenChars", "Ann;Bob", "Mycursename" })
        {
            EnterNickname(name);
            Assert.True(input.warning.activeSelf, name);
            Assert.Equal("", PlayerPrefs.GetString("nickName", ""));
        }
        // Exactly twelve characters is still accepted, and the popup then closes.
        EnterNickname("TwelveCharss");
        Assert.Equal("TwelveCharss", PlayerPrefs.GetString("nickName", ""));
        Assert.Null(GuiPanelManager.Instance.GetTopPopup());
    }

    [Fact]
    public void ANewLevelNamedWithAListedWordIsNotBuilt()
    {
        GameWorld.Start();
        WinOwnLevelsStars();
        // The description is opened with an author but no level name, as for a new level.
        GuiPanelManager.Instance.OpenPanel("LevelDescriptionPanel", new Dictionary<object, object> { { "Author", "Ann" } });
        BuildLevel("insulting");
        Assert.Equal("Message Popup", GuiPanelManager.Instance.GetTopPopup());
        Host.Run(1f);
        // A second later the scene is still the menu, so no build was started.
        Assert.Equal("mainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ADownloadedLevelWhoseNameLeavesTheDataFolderIsNotSaved()
    {
        GameWorld.Start();
        // The sibling folder has the data folder's path plus "x", so a name with ".." can point
        // into it.
        string sibling = Directory.CreateDirectory(GameWorld.DataDir + "x").FullName;
        // One name climbs to the parent folder, the other climbs and then enters the sibling.
        foreach (string name in new[] { "../escaped", "../" + Path.GetFileName(sibling) + "/escaped" })
        {
            OnlineLevelManager.Instance.SaveOnlineLevelToLocal(new MapDataStruct { _id = "abc", name = name, data = "AQID" });
        }
        Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(sibling), "escaped*"));
        Assert.Empty(Directory.GetFiles(sibling));
        // A refused save must not mark the id as downloaded either.
        Assert.False(ProtectedPlayerPrefs.GetBool("abc_downloaded", false));
        Directory.Delete(sibling);
    }

    [Fact]
    public void ACodeWithAnUnknownLevelIdFailsAndSavesNothing()
    {
        GameWorld.Start();
        GuiPanelManager.Instance.OpenPanel("Share Panel");
        QrCodeManager reader = Object.FindObjectOfType<QrCodeManager>();
        // The code's second line is an id the server does not know.
        reader.getDataFromReader("http://google.com\n0123456789abcdef0123456789abcdef");
        Await(() => reader.failCheck.activeSelf);
        Assert.False(reader.successCheck.activeSelf);
        Assert.Null(GuiPanelManager.Instance.GetTopPopup());
        // No level file may appear in the data folder.
        Assert.Empty(Directory.GetFiles(GameWorld.DataDir, "*.bytes"));
    }

    /// <summary>A stats reply that puts its once last: the next once is its value alone.</summary>
    [Fact]
    public void TheNextOnceIsReadFromTheStatsReplyWhereverItStands()
    {
        // A free port for an HttpListener that stands in for the stats endpoint.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var reply = new HttpListener();
        reply.Prefixes.Add("http://127.0.0.1:" + port + "/");
        reply.Start();
        // BeginGetContext answers only the first request, with a reply whose once field comes
        // last.
        reply.BeginGetContext(result =>
        {
            HttpListenerResponse response = reply.EndGetContext(result).Response;
            response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("{\"message\":\"thank you\",\"info\":\"0 rating(s) counted\",\"once\":\"abc\"}"));
            response.Close();
        }, null);
        // The upload part points at this listener; the stats are sent there.
        Environment.SetEnvironmentVariable("LEVEL_SERVER", "127.0.0.1:" + port + ":9");
        // A first start sends the day's stats.
        GameWorld.Start();
        // The player's once starts empty, so any change means the reply was read.
        Await(() => Profile.Instance.GetPlayerData().once != "");
        Assert.Equal("abc", Profile.Instance.GetPlayerData().once);
        reply.Close();
    }

    /// <summary>Runs frames until condition holds, waiting in real time (at most 10 s) for the server's replies.</summary>
    private static void Await(Func<bool> condition)
    {
        // The 10 s limit is wall-clock time, apart from the game time Host steps; Sleep(1) gives
        // the server threads room to reply.
        var watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.Elapsed.TotalSeconds < 10, "no reply in time");
            Host.Step();
            Thread.Sleep(1);
        }
    }

    /// <summary>The stars that unlock own levels and their Build button.</summary>
    internal static void WinOwnLevelsStars()
    {
        // Exactly the threshold is enough to unlock.
        Profile.Instance.GetPlayerData().stars = ConfigDatabase.Instance.levelSelectorUnlockStars;
    }

    internal static void EnterNickname(string name)
    {
        InputName input = Object.FindObjectOfType<InputName>();
        // Sets the field and invokes the submit button directly, as typing and a tap would.
        input.inputField.text = name;
        input.submitButton.onClick.Invoke();
    }

    /// <summary>Types the name into the open level description panel and presses Build.</summary>
    private static void BuildLevel(string name)
    {
        LevelDescriptionPanelController description = Object.FindObjectOfType<LevelDescriptionPanelController>();
        GameWorld.Enter(description.GetComponentInChildren<UnityEngine.UI.InputField>(), name);
        GameWorld.Press(description, "BuildButton");
    }

    /// <summary>
    /// Shares the player "Ann"'s own level "Rocket" (a built-in level's bytes), validated by a test
    /// run, from its description panel; returns its id, the share code's second line, once it is up.
    /// </summary>
    private static string ShareRocket(out byte[] level)
    {
        // The level bytes are a built-in level copied from the test output's Resources/Levels
        // folder.
        level = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", "w1_l01.bytes"));
        File.WriteAllBytes(Path.Combine(GameWorld.DataDir, "Rocket.bytes"), level);
        Profile.Instance.GetPlayerData().NickName = "Ann";
        // The name_Validated flag lets the share go ahead without playing the level first.
        ProtectedPlayerPrefs.SetBool("Rocket_Validated", true);
        GuiPanelManager.Instance.OpenPanel("LevelDescriptionPanel", new Dictionary<object, object> { { "levelName", "Rocket" }, { "Author", "Ann" } });
        GameWorld.Press(Object.FindObjectOfType<LevelDescriptionPanelController>(), "ShareButton");
        var log = new StringWriter();
        TextWriter stdout = Console.Out;
        // Console output is caught to see the upload's log line, and restored in finally even when
        // Await fails.
        Console.SetOut(log);
        try
        {
            Await(() => log.ToString().Contains("====>>UploadLevel 2"));
        }
        finally
        {
            Console.SetOut(stdout);
        }
        // The id is worked out from the same encoding the share uses, then checked against the one
        // the panel shows.
        string id = LevelByteConverter.Encode("Rocket;", level).hashLongPair.ToString();
        Assert.Equal(id, Object.FindObjectOfType<QrCodeManager>().LevelId.text);
        return id;
    }

    /// <summary>Opens the online panel afresh and taps the first chest, doubles its rewards when asked, then closes the chest.</summary>
    private static void OpenChest(bool doubled = false)
    {
        // Opening the main menu first makes the online panel open afresh and read the chest's
        // state again.
        GuiPanelManager.Instance.OpenPanel("Main Menu panel");
        GuiPanelManager.Instance.OpenPanel("OnlineLevels Panel");
        // Single fails unless exactly one chest is named Chest1.
        RewardContainer chest = Object.FindObjectsOfType<RewardContainer>().Single(c => c.name == "Chest1");
        chest.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        if (doubled)
        {
            GameWorld.Press(chest, "DoubleButton");
            Host.Run(0.1f);
        }
        GameWorld.Press(chest, "CloseButton");
    }

    [Fact]
    public void BackFromADescriptionOpenedWithoutALevelGoesToOwnLevels()
    {
        GameWorld.Start();
        // Opened with no parameters at all, so the panel has no level to return to.
        GuiPanelManager.Instance.OpenPanel("LevelDescriptionPanel");
        Host.Step();
        GameWorld.Press(Object.FindObjectOfType<LevelDescriptionPanelController>(), "BackButton");
        Assert.Equal("OwnLevels Panel", GuiPanelManager.Instance.GetCurrentlyOpenPanelID());
    }
}
