using UnityEngine;

/// <summary>
/// Follows the background music source for the pulsing visuals. equalizerCurve holds the music's
/// frequency bands (band index to amplitude); the visuals skip pulsing while it is null. No spectrum
/// data can be read from a source here, so the curve stays null and nothing pulses. Instance
/// creates the component on first use in the current scene.
/// </summary>
public class AudioPeer : MonoBehaviour
{
    public static AnimationCurve equalizerCurve;

    private static AudioPeer instance;
    public static AudioPeer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("AudioPeer").AddComponent<AudioPeer>();
            }
            return instance;
        }
    }

    private AudioSource audioSource;

    /// <summary>
    /// The source whose music the visuals follow from now on.
    /// </summary>
    public void SetAudioSource(AudioSource source)
    {
        audioSource = source;
    }
}
