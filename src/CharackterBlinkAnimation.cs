/*
 * Blinks a character by toggling two eye images. The open eye shows for a random activeEyesMin to
 * activeEyesMax seconds and the closed eye for 0.05 to 0.1 seconds, alternating for as long as the
 * object stays enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CharackterBlinkAnimation : MonoBehaviour
{
    public float activeEyesMin = 0.75f;

    public float activeEyesMax = 2;

    public Image activeEye;

    public Image deactiveEye;

    void OnEnable()
    {
        // Starts with the eyes open. Exactly one image is enabled at a time, and the loop keeps it
        // that way by always deriving deactiveEye from activeEye.
        deactiveEye.enabled = false;
        activeEye.enabled = !deactiveEye.enabled;
        StartCoroutine(Blink());
    }

    IEnumerator Blink()
    {
        while (true)
        {
            if (activeEye.enabled)
            {
                // Eyes stay open for activeEyesMin to activeEyesMax seconds.
                yield return new WaitForSeconds(Random.Range(activeEyesMin, activeEyesMax));
            }
            else
            {
                yield return new WaitForSeconds(Random.Range(0.05f, 0.1f));
            }

            activeEye.enabled = !activeEye.enabled;
            deactiveEye.enabled = !activeEye.enabled;
        }
    }
}
