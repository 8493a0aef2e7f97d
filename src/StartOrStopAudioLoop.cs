/*
 * Starts or stops a looping sound when a 2D collider enters this trigger. The loop is keyed by the
 * clip's name, so a Stop trigger holding the same clip ends a loop that a Start trigger began.
 */
using UnityEngine;

public class StartOrStopAudioLoop : MonoBehaviour
{
    public CustomClip loopClip;
    public enum LoopFunction
    {
        Start,
        Stop
    }
    public LoopFunction loopFunction;
    private void OnTriggerEnter2D(Collider2D other)
    {
        switch (loopFunction)
        {
            case LoopFunction.Start:
                SoundManager.Instance.LoopUntilStopped(loopClip, loopClip.audioClip.name);

                break;
            case LoopFunction.Stop:
                SoundManager.Instance.StopLoopedSound(loopClip.audioClip.name);

                break;
            default:
                break;
        }
    }
}
