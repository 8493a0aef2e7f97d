using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bar that fills from MinValue over a span of MaxValue: the fill is (CurrentValue - MinValue) /
/// MaxValue, kept within 0..1. With MinValue 5, MaxValue 10 and CurrentValue 8 it is 0.3 full;
/// a span of 0 or less shows an empty bar. CurrentValue is kept as given, so callers read back
/// what they set.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    [SerializeField]
    private Image fillImage;

    /// <summary>
    /// Optional label; what it shows is chosen by SetDisplayType.
    /// </summary>
    [SerializeField]
    private Text valueText;

    [SerializeField]
    private ValueDisplayType displayType;

    /// <summary>
    /// Axis the markers are laid along.
    /// </summary>
    [SerializeField]
    private ProgressBarDirection direction;

    /// <summary>
    /// Marker copied once for each CreateMarkers value, as a child of the fill image.
    /// </summary>
    [SerializeField]
    private RectTransform markerPrefab;

    private readonly List<RectTransform> markers = new List<RectTransform>();

    private float minValue;
    private float maxValue = 1f;
    private float currentValue;

    public float MinValue
    {
        get { return minValue; }
        set
        {
            minValue = value;
            Refresh();
        }
    }

    public float MaxValue
    {
        get { return maxValue; }
        set
        {
            maxValue = value;
            Refresh();
        }
    }

    public float CurrentValue
    {
        get { return currentValue; }
        set
        {
            currentValue = value;
            Refresh();
        }
    }

    /// <summary>
    /// Filled part of the bar, 0..1.
    /// </summary>
    private float Fill
    {
        get
        {
            if (maxValue <= 0f)
            {
                return 0f;
            }
            return Mathf.Clamp01((currentValue - minValue) / maxValue);
        }
    }

    public void SetDisplayType(ValueDisplayType type)
    {
        displayType = type;
        Refresh();
    }

    /// <summary>
    /// Replaces the markers with one per value; each value is a fraction of the bar's length, so
    /// 0.25 sits a quarter of the way along.
    /// </summary>
    public void CreateMarkers(float[] positions)
    {
        foreach (RectTransform marker in markers)
        {
            Destroy(marker.gameObject);
        }
        markers.Clear();

        RectTransform bar = fillImage.rectTransform;
        for (int i = 0; i < positions.Length; i++)
        {
            RectTransform marker = Instantiate(markerPrefab, bar);
            marker.gameObject.SetActive(true);
            // Markers are anchored at the bar's centre, so the fraction is measured from it.
            if (direction == ProgressBarDirection.Horizontal)
            {
                marker.anchoredPosition = new Vector2((positions[i] - 0.5f) * bar.rect.width, 0f);
            }
            else
            {
                marker.anchoredPosition = new Vector2(0f, (positions[i] - 0.5f) * bar.rect.height);
            }
            markers.Add(marker);
        }
    }

    private void Refresh()
    {
        float fill = Fill;
        fillImage.fillAmount = fill;

        if (valueText == null)
        {
            return;
        }

        switch (displayType)
        {
            case ValueDisplayType.Percent:
                valueText.gameObject.SetActive(true);
                valueText.text = Mathf.RoundToInt(fill * 100f) + "%";
                break;
            case ValueDisplayType.Value:
                // Progress within the span against the span, e.g. 3/10.
                valueText.gameObject.SetActive(true);
                valueText.text = Mathf.RoundToInt(Mathf.Clamp(currentValue - minValue, 0f, Mathf.Max(maxValue, 0f))) + "/" + Mathf.RoundToInt(maxValue);
                break;
            default:
                valueText.gameObject.SetActive(false);
                break;
        }
    }
}
