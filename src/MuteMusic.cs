/*
 * Keeps the toggle in step with global volume, with on meaning muted; Mute flips the volume
 * between 0 and 1 only when the two disagree.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuteMusic : MonoBehaviour {
    void Awake() {
        if (AudioListener.volume == 0f) {
            GetComponent<Toggle>().isOn = true;
        } else {
            GetComponent<Toggle>().isOn = false;
        }
    }

    public void Mute() {
        if ((AudioListener.volume == 0f && !GetComponent<Toggle>().isOn) || (AudioListener.volume > 0f && GetComponent<Toggle>().isOn)) {
            AudioListener.volume = 1f - AudioListener.volume;
        }
    }
}
