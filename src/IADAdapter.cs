using System;
using UnityEngine;

/// <summary>
/// One ad network behind AdManager. Despite the I prefix this is an abstract class: each adapter
/// overrides the cache and show members for its SDK and calls OnVideoAdStart/OnVideoAdFinished
/// around a rewarded video.
/// </summary>
public abstract class IADAdapter
{
    /// <summary>
    /// The network this adapter serves; set by the adapter's Init.
    /// </summary>
    public eAdNetwork adNetwork;

    /// <summary>
    /// Listener volume from before the video muted it, put back when the video finishes.
    /// </summary>
    private float volumeBeforeVideo = 1f;
    private bool videoPlaying = false;

    public abstract void Init();

    public abstract bool IsFullscreenAdAvailable();
    public abstract bool CacheFullscreenAd();
    public abstract bool CacheFullscreenAd(string param);
    public abstract bool ShowFullscreenAd();
    public abstract bool ShowFullscreenAd(string param);

    public abstract bool IsVideoAdAvailable();
    public abstract void ShowVideoAd(Action<bool> result = null);
    public abstract void CacheVideoAd();

    /// <summary>
    /// The game's sound is muted while a video plays, so it does not play over the ad's own sound.
    /// A second start before a finish keeps the volume saved by the first.
    /// </summary>
    protected void OnVideoAdStart()
    {
        if (!videoPlaying)
        {
            volumeBeforeVideo = AudioListener.volume;
            videoPlaying = true;
        }
        AudioListener.volume = 0f;
    }

    /// <summary>
    /// Puts back the volume saved at the start; a finish without a start changes nothing.
    /// </summary>
    protected void OnVideoAdFinished()
    {
        if (!videoPlaying)
            return;

        AudioListener.volume = volumeBeforeVideo;
        videoPlaying = false;
    }
}
