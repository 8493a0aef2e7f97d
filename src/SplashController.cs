/*
 * Shows splash images in turn, then loads the main menu scene. LoadSplashes waits loadingTime per
 * image and starts a fade for each change. LoadNextSplash fades blackImage in over half of
 * loadingTime, swaps the images behind it, and fades it out again. Analytics is started in Awake
 * before the first splash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour
{
    public float loadingTime = 1f;
    public Image blackImage;
    public List<GameObject> splashImages = new List<GameObject>();
    private void Awake()
    {
        AnalyticsManager.Initialize();
        RenvevoUtil.GetInstance().TEAModuleConversion(0, "初始化");
        StartCoroutine(LoadSplashes());
    }

    private void Start()
    {
    }

    IEnumerator LoadSplashes()
    {
        
        // With n images there are n - 1 changes, and the scene loads loadingTime after the last
        // fade starts.
        for (int i = 0; i < splashImages.Count - 1; i++)
        {
            yield return new WaitForSeconds(loadingTime);
            StartCoroutine(LoadNextSplash(splashImages[i+1], splashImages[i]));
        }
        yield return new WaitForSeconds(loadingTime);
        SceneManager.LoadScene("mainMenu");
    }

    IEnumerator LoadNextSplash(GameObject next, GameObject current)
    {
        blackImage.gameObject.SetActive(true);
        float timer = 0f;
        Color currentColor = blackImage.color;
        Color targetColor = new Color(currentColor.r, currentColor.g, currentColor.b, 1.0f);

        while (timer <= loadingTime / 2)
        {
            // Unscaled time keeps the fade moving even when timeScale is zero.
            timer += Time.unscaledDeltaTime;
            blackImage.color = Color.Lerp(currentColor, targetColor, timer / (loadingTime / 2));

            yield return null;
        }
        current.gameObject.SetActive(false);
        next.gameObject.SetActive(true);
        timer = 0f;
        currentColor = targetColor;
        targetColor.a = 0;

        while (timer <= loadingTime/2)
        {
            timer += Time.unscaledDeltaTime;
            blackImage.color = Color.Lerp(currentColor, targetColor, timer/(loadingTime/2));

            yield return null;
        }

        
    }
}
