/*
 * Plays a configured one-shot sound through SoundManager, either when called or when the pointer
 * presses this object.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SoundPlayer : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private SoundTypes soundTypes;
    [SerializeField] private bool listener = true;

    Toggle toggle;
    Button button;

    void Awake()
    {
        // With listener off, button and toggle stay null, so OnPointerDown plays nothing.
        if (!listener)
        {
            return;
        }

        toggle = GetComponent<Toggle>();
        button = GetComponent<Button>();
    }
    public void Play()
    {
        if (soundTypes != SoundTypes.none)
            SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.GetSound(soundTypes));
    }

    /// <summary>
    /// Unlike Play, this passes the value on without checking for SoundTypes.none.
    /// </summary>
    public void PlayEnum(SoundTypes _types)
    {
        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.GetSound(_types));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Forwards the press to any Button and Toggle on this object, then plays soundTypes only
        // if the button is interactable.
        if (button)
        {
            button.OnPointerDown(eventData);
        }

        if (toggle)
        {
            toggle.OnPointerDown(eventData);
        }

        if (button && button.interactable)
        {
            PlayEnum(soundTypes);
        }
    }
}
