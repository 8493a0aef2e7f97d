/*
 * A status image that hides its own object on Awake and never shows it again itself. It turns red
 * on error, cyan while in progress and green on success.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudSaveIndicator : MonoBehaviour
{
    public Image image;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void IndicateError()
    {
        image.color = Color.red;
    }

    public void IndicateProgress()
    {
        image.color = Color.cyan;
    }

    public void IndicateSuccess()
    {
        image.color = Color.green;
    }
}
