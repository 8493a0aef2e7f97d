/*
 * Plays the gained-star one-shot through SoundManager.
 */
using UnityEngine;

public class StarSound : MonoBehaviour
{
    public void PlaySound()
    {
        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.gainedStarSound);
    }
}
