using System;
using UnityEngine;

/// <summary>
/// A sound as the SoundManager plays it: the clip and the volume and pitch it is played at.
/// </summary>
[Serializable]
public class CustomClip
{
    public AudioClip audioClip;

    [Range(0f, 1f)]
    public float volume = 1f;

    public float pitch = 1f;
}
