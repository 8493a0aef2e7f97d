using System;
using UnityEngine;

/// <summary>
/// One background music track of AudioConfigDatabase.bgMusics; name is what the editor's music
/// selector shows.
/// </summary>
[Serializable]
public class MusicTrack
{
    public string name;
    public AudioClip audioClip;

    [Range(0f, 1f)]
    public float volume = 1f;

    /// <summary>
    /// A new CustomClip playing this track, so the sound manager can change its copy's volume while
    /// fading without touching the track.
    /// </summary>
    public CustomClip CloneToCustomClip()
    {
        CustomClip clip = new CustomClip();
        clip.audioClip = audioClip;
        clip.volume = volume;
        return clip;
    }
}
