using ALLETOR.GuiManager;
using Protection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static GameWorld;

/// <summary>The profile saved to and loaded from the Play services cloud save, chosen by the
/// Cloud Popup's buttons.</summary>
public class CloudSaveTests : System.IDisposable
{
    /// <summary>The cloud copy outlives a test's installs, not the test: later tests start with none.</summary>
    public void Dispose() => Prime31.PlayGameServices.deleteSnapshot("GIU_DASH_ProfileData");

    /// <summary>A fresh install with auto sync turned on in the options.</summary>
    private static void StartWithAutoSync()
    {
        GameWorld.Start();
        Press(Object.FindObjectOfType<MainMenuPanelController>(), "OptionsButton");
        Press(Object.FindObjectOfType<OptionsPanelController>(), "AutoSyncToggle");
        Assert.True(Data.autoSyncEnabled);
    }

    /// <summary>Saves a profile with three stars and the coins to the cloud from a first install.</summary>
    private static void SaveToCloud(int coins)
    {
        StartWithAutoSync();
        ProtectedPlayerPrefs.SetInt("w1_l01_stars", 3);
        Profile.Instance.CalcualteStartsAllWorld();
        Data.coin = coins;
        Profile.Instance.Save(true);
        Host.Step();
    }

    private static void PressCloudSave()
    {
        Press(Object.FindObjectOfType<MainMenuPanelController>(), "CloudSaveButton");
        Host.Step();
    }

    /// <summary>Presses the Cloud Popup's button once the popup is up and waits for the main menu it reloads.</summary>
    private static void Choose(string button)
    {
        Assert.True(Host.RunUntil(() => GuiPanelManager.Instance.GetTopPopup() == "Cloud Popup", 1f), "no Cloud Popup");
        Press(Object.FindObjectOfType<CloudPopupController>(), button);
        Assert.True(Host.RunUntil(Program.MainMenuIsUp, 10f));
    }

    [Fact]
    public void ASavedProfileComesBackOnANewInstallWhenTheCloudCopyIsChosen()
    {
        SaveToCloud(400);

        GameWorld.Start();
        PressCloudSave();
        Choose("UseCloudButton");
        Assert.Equal(400, Data.coin);
        Assert.Equal(3, Data.stars);

        GameWorld.Start(GameWorld.DataDir);
        Assert.Equal(400, Data.coin);
    }

    /// <summary>A device past the tutorial, behind the cloud, restarts.</summary>
    [Fact]
    public void ChoosingLocalKeepsItAndPutsItInTheCloud()
    {
        SaveToCloud(400);

        StartWithAutoSync();
        Profile.Instance.tutorialState = TutorailStates.end;
        Data.coin = 50;
        Profile.Instance.Save();
        GameWorld.Start(GameWorld.DataDir);
        Choose("UseLocalButton");
        Assert.Equal(50, Data.coin);
        Assert.Equal(0, Data.stars);

        // The cloud holds the local copy now: the next start offers nothing.
        GameWorld.Start(GameWorld.DataDir);
        Host.Run(0.1f);
        Assert.Null(GuiPanelManager.Instance.GetTopPopup());
        Assert.Equal(50, Data.coin);
    }

    [Fact]
    public void TheCloudSaveButtonTurnsAutoSyncOnWhenTheCloudIsNotAhead()
    {
        GameWorld.Start();
        Profile.Instance.Save(true);
        Host.Step();

        PressCloudSave();
        Assert.Null(GuiPanelManager.Instance.GetTopPopup());
        Assert.True(Data.autoSyncEnabled);
    }

    /// <summary>Snapshots under two ids, one after the other: each caller hears its own result once.</summary>
    [Fact]
    public void EachCloudSaveAndLoadIsAnsweredOnce()
    {
        GameWorld.Start();
        var heard = new System.Collections.Generic.List<string>();
        PluginManager.cloudSave.Save("first", new ProfileCloudData(new byte[] { 1 }), r => heard.Add("save first " + r.success));
        Host.Step();
        PluginManager.cloudSave.Save("second", new ProfileCloudData(new byte[] { 2 }), r => heard.Add("save second " + r.success));
        Host.Step();
        PluginManager.cloudSave.Load("first", r => heard.Add("load first " + r.Success));
        Host.Step();
        PluginManager.cloudSave.Load("missing", r => heard.Add("load missing " + r.Success));
        Host.Step();
        Assert.Equal(new[] { "save first True", "save second True", "load first True", "load missing False" }, heard);
        Prime31.PlayGameServices.deleteSnapshot("first");
        Prime31.PlayGameServices.deleteSnapshot("second");
    }
}
