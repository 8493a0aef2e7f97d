using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent sound player. One-shots play on a small pool of voices; loops are kept by tag (for
/// example "BackgroundMusic") until stopped or destroyed. Every voice is an AudioSource on a child
/// object. Instance creates the manager on first use, on its own object that survives scene loads.
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// One-shots playing at once; when all are busy, they are cut off in turn for new sounds.
    /// </summary>
    private const int MaxOneShotVoices = 8;

    private static SoundManager instance;
    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject holder = new GameObject("SoundManager");
                DontDestroyOnLoad(holder);
                instance = holder.AddComponent<SoundManager>();
            }
            return instance;
        }
    }

    private readonly Dictionary<string, AudioSource> loops = new Dictionary<string, AudioSource>();
    private readonly Dictionary<string, Coroutine> fades = new Dictionary<string, Coroutine>();
    private readonly List<AudioSource> oneShotVoices = new List<AudioSource>();
    private int nextStolenVoice;

    /// <summary>
    /// Plays the clip once. A null clip (no sound configured, e.g. SoundTypes.none) plays nothing.
    /// </summary>
    public void CreateOneShot(CustomClip clip)
    {
        if (clip == null)
        {
            return;
        }

        AudioSource voice = GetFreeVoice();
        voice.loop = false;
        voice.clip = clip.audioClip;
        voice.volume = clip.volume;
        voice.pitch = clip.pitch;
        voice.Play();
    }

    /// <summary>
    /// Loops the clip under tag and returns its source. A loop already playing this clip under the
    /// tag keeps playing as it is; another clip under the same tag replaces it.
    /// </summary>
    public AudioSource LoopUntilStopped(CustomClip clip, string tag)
    {
        StopFade(tag);
        AudioSource source = GetAudiosource(tag);
        if (source == null)
        {
            source = CreateVoice("Loop " + tag);
            loops[tag] = source;
        }

        if (!source.isPlaying || source.clip != clip.audioClip)
        {
            source.loop = true;
            source.clip = clip.audioClip;
            source.volume = clip.volume;
            source.pitch = clip.pitch;
            source.Play();
        }
        return source;
    }

    /// <summary>
    /// Stops the loop under tag; its source stays, so GetAudiosource still finds it.
    /// </summary>
    public void StopLoopedSound(string tag)
    {
        StopFade(tag);
        AudioSource source = GetAudiosource(tag);
        if (source != null)
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Stops the loop under tag and removes its source.
    /// </summary>
    public void DestroyLoop(string tag)
    {
        StopFade(tag);
        AudioSource source = GetAudiosource(tag);
        if (source != null)
        {
            source.Stop();
            Destroy(source.gameObject);
        }
        loops.Remove(tag);
    }

    /// <summary>
    /// The source of the loop under tag, or null when there is none.
    /// </summary>
    public AudioSource GetAudiosource(string tag)
    {
        AudioSource source;
        if (loops.TryGetValue(tag, out source) && source != null)
        {
            return source;
        }
        loops.Remove(tag);
        return null;
    }

    /// <summary>
    /// Cross-fades the loop under tag to clip: the playing sound fades out over the first half of
    /// seconds, then clip fades in to its own volume over the second half. Without a playing loop
    /// under tag, clip only fades in. Runs on unscaled time, so a paused game still fades.
    /// </summary>
    public void FadeLoopTo(CustomClip clip, string tag, float seconds)
    {
        StopFade(tag);
        AudioSource source = GetAudiosource(tag);
        if (source == null)
        {
            source = CreateVoice("Loop " + tag);
            loops[tag] = source;
        }
        fades[tag] = StartCoroutine(Fade(source, clip, seconds * 0.5f, tag));
    }

    private IEnumerator Fade(AudioSource source, CustomClip clip, float halfTime, string tag)
    {
        if (source.isPlaying)
        {
            float startVolume = source.volume;
            for (float t = 0f; t < halfTime; t += Time.unscaledDeltaTime)
            {
                source.volume = Mathf.Lerp(startVolume, 0f, t / halfTime);
                yield return null;
            }
        }

        source.volume = 0f;
        source.loop = true;
        source.clip = clip.audioClip;
        source.pitch = clip.pitch;
        source.Play();

        for (float t = 0f; t < halfTime; t += Time.unscaledDeltaTime)
        {
            source.volume = Mathf.Lerp(0f, clip.volume, t / halfTime);
            yield return null;
        }
        source.volume = clip.volume;
        fades.Remove(tag);
    }

    private void StopFade(string tag)
    {
        Coroutine fade;
        if (fades.TryGetValue(tag, out fade))
        {
            StopCoroutine(fade);
            fades.Remove(tag);
        }
    }

    private AudioSource GetFreeVoice()
    {
        for (int i = 0; i < oneShotVoices.Count; i++)
        {
            if (!oneShotVoices[i].isPlaying)
            {
                return oneShotVoices[i];
            }
        }

        if (oneShotVoices.Count < MaxOneShotVoices)
        {
            AudioSource voice = CreateVoice("OneShot " + oneShotVoices.Count);
            oneShotVoices.Add(voice);
            return voice;
        }

        AudioSource stolen = oneShotVoices[nextStolenVoice];
        nextStolenVoice = (nextStolenVoice + 1) % MaxOneShotVoices;
        stolen.Stop();
        return stolen;
    }

    private AudioSource CreateVoice(string voiceName)
    {
        GameObject voice = new GameObject(voiceName);
        voice.transform.SetParent(transform, false);
        return voice.AddComponent<AudioSource>();
    }
}
