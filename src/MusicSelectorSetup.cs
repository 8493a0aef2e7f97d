/*
 * Lists every configured background track by name in a scroll-snap selector, opens on the current
 * level's track, and on a page change stores that index and cross-fades the background music to it
 * over one second.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

public class MusicSelectorSetup : MonoBehaviour
{
    [SerializeField] ScrollSnap scrollSnap;
    [SerializeField] GameObject item;

    private void Awake()
    {
        foreach (var c in AudioConfigDatabase.Instance.bgMusics)
        {
            GameObject o = Instantiate(item, transform);
            o.name = c.name;
            o.GetComponentInChildren<Text>().text = c.name;
            o.SetActive(true);
        }
    }
    private void OnEnable()
    {
        scrollSnap.initPage = LevelManager.Instance.ActualLevel.music;
        scrollSnap.onPageChange += OnPageChanged;
    }

    private void OnDisable()
    {
        scrollSnap.onPageChange -= OnPageChanged;
    }

    void OnPageChanged(int page)
    {
        // The check skips the fade when the page is already the level's track.
        if(LevelManager.Instance.ActualLevel.music != page)
        {
            LevelManager.Instance.ActualLevel.music = page;
            CustomClip clip = AudioConfigDatabase.Instance.bgMusics[page].CloneToCustomClip();
            SoundManager.Instance.FadeLoopTo(clip, "BackgroundMusic", 1f);
            // Frees assets no longer referenced after the switch.
            Resources.UnloadUnusedAssets();
        }
    }
}
