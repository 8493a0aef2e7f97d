/*
 * Fills a scroll-snap list with one localized entry per configured background colour, opens it on
 * the current level's colour index, and writes the chosen page back to the level while enabled.
 * Pages follow bgColors order, so the page number is the colour index.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

public class ColorSelectorSetup : MonoBehaviour
{
    [SerializeField] ScrollSnap scrollSnap;
    [SerializeField] GameObject item;

    private void Awake()
    {
        foreach (var c in ConfigDatabase.Instance.bgColors)
        {
            string colorName = LocalizationManager.Instance.GetString(c.name);
            GameObject o = Instantiate(item, transform);
            o.name = colorName;
            o.GetComponentInChildren<Text>().text = colorName;
            o.SetActive(true);
        }
    }

    private void OnEnable()
    {
        scrollSnap.initPage = LevelManager.Instance.ActualLevel.color;
        // Subscribing only while enabled keeps a hidden selector from changing the level.
        scrollSnap.onPageChange += OnPageChanged;
    }

    private void OnDisable()
    {
        scrollSnap.onPageChange -= OnPageChanged;
    }

    void OnPageChanged(int page)
    {
        LevelManager.Instance.ActualLevel.color = page;
    }
}
