/*
 * A two-button message popup: Open sets the text and callbacks and shows it, and either button
 * runs its callback if one is set, then hides the popup. Awake wires the buttons once and starts
 * the popup hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorMessagePopup : MonoBehaviour
{
    [SerializeField] Text message;
    [SerializeField] Button negativeButton;
    [SerializeField] Button positiveButton;

    public delegate void OnButtonCallback();
    OnButtonCallback positive;
    OnButtonCallback negative;

    public void Awake()
    {
        negativeButton.onClick.AddListener(() =>
        {
            if(negative != null)
            {
                negative();
            }
            this.gameObject.SetActive(false);
        });

        positiveButton.onClick.AddListener(() =>
        {
            if(positive != null)
            {
                positive();
            }
            this.gameObject.SetActive(false);
        });

        this.gameObject.SetActive(false);
    }

    public void Open(string text, OnButtonCallback positive, OnButtonCallback negative = null)
    {
        // The negative button is shown only when a positive callback is given; whether a negative
        // callback exists does not change its visibility.
        if(positive == null)
        {
            negativeButton.gameObject.SetActive(false);
        }
        else
        {
            negativeButton.gameObject.SetActive(true);
        }

        message.text = text;

        // Each Open replaces both callbacks, so those from an earlier call are dropped.
        this.positive = positive;
        this.negative = negative;
        this.gameObject.SetActive(true);
    }

}
