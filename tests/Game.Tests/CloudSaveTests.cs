using ALLETOR.GuiManager;
using Protection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static GameWorld;

/// <summary>J21: the profile saved to and loaded from the Play services cloud save.</summary>
public class CloudSaveTests
{
    /// <summary>A fresh install with auto sync turned on in the options.</summary>
    private static void StartWithAutoSync()
    {
        GameWorld.Start();
        GuiPanelManager.Instance.OpenPanel("Options Panel");
        Host.Step();
        Object.FindObjectOfType<OptionsPanelController>().OnAutoSyncToggle(1);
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
    }

    private static CloudPopupController LoadCloudCopy()
    {
        Data.CloudLoad();
        Host.Step();
        Assert.Equal("Cloud Popup", GuiPanelManager.Instance.GetTopPopup());
        return Object.FindObjectOfType<CloudPopupController>();
    }

    [Fact]
    public void ASavedProfileComesBackOnANewInstallWhenTheCloudCopyIsChosen()
    {
        SaveToCloud(400);

        StartWithAutoSync();
        LoadCloudCopy().UseCloud();
        Assert.True(Host.RunUntil(Program.MainMenuIsUp, 10f));
        Assert.Equal(400, Data.coin);
        Assert.Equal(3, Data.stars);

        GameWorld.Start(GameWorld.DataDir);
        Assert.Equal(400, Data.coin);
    }

    [Fact]
    public void ChoosingLocalKeepsItAndPutsItInTheCloud()
    {
        SaveToCloud(400);

        StartWithAutoSync();
        Data.coin = 50;
        Profile.Instance.Save();
        LoadCloudCopy().UseLocal();
        Assert.True(Host.RunUntil(Program.MainMenuIsUp, 10f));
        Assert.Equal(50, Data.coin);
        Assert.Equal(0, Data.stars);

        Data.CloudLoad();
        Host.Step();
        Assert.Null(GuiPanelManager.Instance.GetTopPopup());
        Assert.Equal(50, Data.coin);
    }
}
