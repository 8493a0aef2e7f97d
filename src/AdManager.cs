using System;
using System.Collections.Generic;

/// <summary>
/// The game's single entry point for ads: PluginManager builds it from one adapter per network,
/// and the panels ask it for rewarded videos and interstitials by network.
/// </summary>
public class AdManager
{
    private Dictionary<eAdNetwork, IADAdapter> adapters;

    /// <summary>
    /// Each adapter is initialised here (slots, listeners and its first loads), since PluginManager
    /// only creates them.
    /// </summary>
    public AdManager(Dictionary<eAdNetwork, IADAdapter> adapters)
    {
        this.adapters = adapters;

        foreach (IADAdapter adapter in adapters.Values)
        {
            adapter.Init();
        }
    }

    /// <summary>
    /// With no adapter for the network, or no video loaded, it answers false at once, so callers
    /// that paused the game before the ad resume it. Otherwise the adapter answers when the video
    /// ends (true when the reward is earned).
    /// </summary>
    public void ShowVideoAd(eAdNetwork network, Action<bool> result)
    {
        IADAdapter adapter;
        if (!adapters.TryGetValue(network, out adapter) || !adapter.IsVideoAdAvailable())
        {
            result(false);
            return;
        }
        adapter.ShowVideoAd(result);
    }

    public bool IsFullscreenAdAvailable(eAdNetwork network)
    {
        IADAdapter adapter;
        return adapters.TryGetValue(network, out adapter) && adapter.IsFullscreenAdAvailable();
    }

    /// <summary>
    /// Shows the interstitial of the first network that has one ready; with none ready nothing is
    /// shown.
    /// </summary>
    public void ShowFullscreenAd()
    {
        foreach (IADAdapter adapter in adapters.Values)
        {
            if (adapter.IsFullscreenAdAvailable())
            {
                adapter.ShowFullscreenAd();
                return;
            }
        }
    }
}
