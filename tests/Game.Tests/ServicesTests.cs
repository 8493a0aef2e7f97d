using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>Issue 7: the game's ad and billing layers over the SDK stand-ins.</summary>
public class ServicesTests
{
    [Fact]
    public void AVideoAdIsAnsweredNoOnceWhetherTheNetworkHasNoAdOrNoAdapter()
    {
        GameWorld.Start();
        foreach (eAdNetwork network in new[] { eAdNetwork.SuperSonic, eAdNetwork.Test })
        {
            int answers = 0;
            bool rewarded = true;
            PluginManager.ads.ShowVideoAd(network, result =>
            {
                answers++;
                rewarded = result;
            });
            Host.Run(2f);
            Assert.Equal(1, answers);
            Assert.False(rewarded);
        }
        Assert.False(PluginManager.ads.IsFullscreenAdAvailable(eAdNetwork.SuperSonic));
    }

    [Fact]
    public void TheNoAdsPurchaseFailsThroughGoogleBillingShowsItsErrorAndAdsStayOn()
    {
        GameWorld.Start();
        Assert.IsType<GoogleMicrotransactions>(PluginManager.Instance.Microtransactions);

        Object.FindObjectOfType<MainMenuPanelController>().NoAds();
        Host.Step();

        Assert.Equal("Message Popup", GuiPanelManager.Instance.GetTopPopup());
        Assert.Equal("Not initialized", Object.FindObjectOfType<MessagePopupController>().messageBox.text);
        Assert.False(GuiPanelManager.Instance.GetLoadedPanelWithId("Blocker Popup").gameObject.activeSelf);
        Assert.True(Profile.Instance.GetPlayerData().infiniteNoADS);
    }
}
