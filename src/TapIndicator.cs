/*
 * Drives a tap ripple on a UI Image by giving the Image its own material copy and writing shader
 * properties to it. Update copies wave height, decay and ink size from the inspector fields every
 * frame. Tap restarts the animation, randomizes wave count, noise offset and rotation offset, and
 * sets currentlyTapping for two seconds through the StopTap coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TapIndicator : MonoBehaviour
{
    [Range(1, 20)]
    public float waveNumbers = 3;
    [Range(-20, 20)]
    public float waveHeight = 1;
    [Range(-1, 1)]
    public float waveRotate;
    [Range(0, 10)]
    public float decay;
    [Range(0,1)]
    public float inkSize;

    private Material mat;
    private Animator anim;

    private const string tapAnimName = "Tap";
    /// <summary>
    /// One cached instance is reused by every StopTap run.
    /// </summary>
    WaitForSeconds wait2secs = new WaitForSeconds(2);

    public bool currentlyTapping;

    private const string waveNumbersPropertyName = "_NumberOfWaves";
    private const string waveHeightPropertyName = "_WaveHeight";
    private const string waveRotatePropertyName = "_WaveOffset";
    private const string decayPropertyName = "_DecayValue";
    private const string inkSizePropertyName = "_InkSize";
    private const string noiseOffsetPropertyName = "_NoiseOffset";

    void Awake()
    {
        // The material is cloned and assigned back to the Image, so property changes affect only
        // this indicator's copy.
        mat = GetComponentInChildren<Image>().material = Instantiate(GetComponentInChildren<Image>().material);
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        mat.SetFloat(waveHeightPropertyName, waveHeight);
        mat.SetFloat(decayPropertyName, decay);
        mat.SetFloat(inkSizePropertyName, inkSize);
    }

    public void Tap()
    {
        anim.Play(tapAnimName, 0, 0);
        // This is the integer overload, so it yields 3 to 7 and excludes 8.
        mat.SetFloat(waveNumbersPropertyName, Random.Range(3, 8));
        mat.SetFloat(noiseOffsetPropertyName, Random.Range(0.00f, 1.00f));
        mat.SetFloat(waveRotatePropertyName, Random.Range(0f,1f));
        currentlyTapping = true;
        StartCoroutine(StopTap());
    }

    /// <summary>
    /// Clears currentlyTapping two seconds after the Tap call that started it.
    /// </summary>
    IEnumerator StopTap()
    {
        yield return wait2secs;
        currentlyTapping = false;
    }

    void OnDisable()
    {
        // Disabling destroys the indicator and its own material copy, so it cannot be shown again.
        StopAllCoroutines();
        Destroy(gameObject);
        Destroy(mat);
    }
}
