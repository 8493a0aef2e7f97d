/*
 * Sizes a horizontally scrolling map from the canvas width at Awake, and can ease the panel back
 * to that default offset. Its velocity comes from the ScrollRect on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScrollableMapPanel : MonoBehaviour
{
    private ScrollRect scrRect;
    private Canvas canvas;
    private RectTransform canvRectTransf;

    public RectTransform panelRect;
    public RectTransform backgrPanelRect;
    public LayoutElement[] bgs;

    public Vector2 velocity
    {
        get
        {
            return scrRect.velocity;
        }
    }

    private static ScrollableMapPanel instance;

    private float defHorizontalOffset;

    public static ScrollableMapPanel Instance
    {
        get
        {
            if (instance == null)
            {
                // Found lazily on first access and cached; Awake does not set it.
                instance = FindObjectOfType<ScrollableMapPanel>();
            }

            return instance;
        }
    }
	
    void Awake()
    {
        scrRect = GetComponent<ScrollRect>();
        canvas = FindObjectOfType<Canvas>();

        // The default offset is 2.5 canvas widths; for a 1024-wide canvas that is 2560, applied to
        // both edges of panelRect.
        defHorizontalOffset = canvas.GetComponent<RectTransform>().rect.width * 2.5f;

        panelRect.offsetMax = new Vector2(defHorizontalOffset, panelRect.offsetMax.y);
        panelRect.offsetMin = new Vector2(defHorizontalOffset, panelRect.offsetMin.y);

        // Shifts both edges of the background panel left by half a canvas width, -512 for a
        // 1024-wide canvas.
        backgrPanelRect.offsetMax = new Vector2(-(canvas.GetComponent<RectTransform>().rect.width / 2f), backgrPanelRect.offsetMax.y);
        backgrPanelRect.offsetMin = new Vector2(-(canvas.GetComponent<RectTransform>().rect.width / 2f), backgrPanelRect.offsetMin.y);

        for (int i = 0; i < bgs.Length; i++)
        {
            // Each background gets the canvas width as both its preferred and its minimum width.
            bgs[i].preferredWidth = canvas.GetComponent<RectTransform>().rect.width;
            bgs[i].preferredWidth = canvas.GetComponent<RectTransform>().rect.width;
            bgs[i].minWidth = canvas.GetComponent<RectTransform>().rect.width;
            bgs[i].minWidth = canvas.GetComponent<RectTransform>().rect.width;
        }
    }
    public void SnapToDefault()
    {
        // The canvases are updated before the coroutine captures its starting offsets.
        Canvas.ForceUpdateCanvases();
        StartCoroutine(SnapPanelToDefaultUnder(0.5f));
    }
    private IEnumerator SnapPanelToDefaultUnder(float seconds)
    {
        // Captures the start offsets once, then lerps only x toward the default over the given
        // seconds; timer / seconds can pass 1 on the last frame, and Vector2.Lerp clamps it.
        Vector2 offsetMaxDef = panelRect.offsetMax;
        Vector2 offsetMinDef = panelRect.offsetMin;

        float timer = 0f;
        while (timer < seconds)
        {
            timer += Time.deltaTime;

            panelRect.offsetMax = Vector2.Lerp(
                offsetMaxDef, 
                new Vector2(defHorizontalOffset, offsetMaxDef.y), 
                timer / seconds);

            panelRect.offsetMin = Vector2.Lerp(
                offsetMinDef,
                new Vector2(defHorizontalOffset, offsetMinDef.y),
                timer / seconds);

            yield return null;
        }
    }
}
