using UnityEngine;
using UnityEngine.UI;

public class DynamicScrollView : MonoBehaviour
{
    public GridLayoutGroup gridLayout;

    public RectTransform scrollContent;

    public Slider slider;

    public ScrollRect scrRect;

    public Scrollbar scrollBar;

    public void SetContentHeight()
    {
        int itemNumber = 0;
        // Only active children count as items.
        for (int i = 0; i < gridLayout.transform.childCount; i++)
        {
            if (gridLayout.transform.GetChild(i).gameObject.activeSelf)
            {
                itemNumber++;
            }    
        }

        float totalData;
        // Columns = 1 + floor((width - cellX) / (cellX - |spacingX|)); height = (floor(items /
        // columns) - 1) * (cellY - |spacingY|). Width 500, cell 100, spacing 0, 12 items: 5
        // columns, height 100.
        totalData = ((Mathf.Floor(itemNumber/(1 + Mathf.Floor((scrollContent.rect.width - gridLayout.cellSize.x) / (gridLayout.cellSize.x - Mathf.Abs(gridLayout.spacing.x))))) - 1) * (gridLayout.cellSize.y - Mathf.Abs(gridLayout.spacing.y)));
        scrollContent.offsetMin = new Vector2(scrollContent.offsetMin.x, -totalData);
    }

    private void Update()
    {
        // Bar follows the scroll each frame; SliderChange pushes the other way.
        scrollBar.value = scrRect.verticalNormalizedPosition;
    }

    public void SliderChange()
    {
        scrRect.verticalNormalizedPosition = scrollBar.value;
    }
}
