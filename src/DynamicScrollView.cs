/*
 * Sizes a scroll view's content to fit its grid's active children, and keeps a separate scrollbar
 * and the ScrollRect's vertical position in sync.
 */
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
        // Only active children count, since the grid layout places no cell for inactive ones.
        for (int i = 0; i < gridLayout.transform.childCount; i++)
        {
            if (gridLayout.transform.GetChild(i).gameObject.activeSelf)
            {
                itemNumber++;
            }    
        }

        float totalData;
        // Columns = 1 + floor((width - cellX) / (cellX + spacingX)); height = ceil(items /
        // columns) * (cellY + spacingY). Width 500, cell 100, spacing 10, 10 items: 4 columns,
        // 3 rows, height 330.
        totalData = Mathf.CeilToInt(itemNumber / (1 + Mathf.Floor((scrollContent.rect.width - gridLayout.cellSize.x) / (gridLayout.cellSize.x + gridLayout.spacing.x)))) * (gridLayout.cellSize.y + gridLayout.spacing.y);
        // Moves the content's bottom edge down by totalData relative to its anchors, which gives
        // the scroll range.
        scrollContent.offsetMin = new Vector2(scrollContent.offsetMin.x, -totalData);
    }

    private void Update()
    {
        // Pushes the ScrollRect position into the scrollbar every frame; SliderChange is the
        // reverse path for user input.
        scrollBar.value = scrRect.verticalNormalizedPosition;
    }

    public void SliderChange()
    {
        scrRect.verticalNormalizedPosition = scrollBar.value;
    }
}
