/*
 * Fills the star progress bars on the results screen, using the offline set or the online set
 * depending on which win panel is active. The offline win panel is checked first; if neither panel
 * is active, nothing happens.
 */
using UnityEngine;

public class ResultsPanelAnimator : MonoBehaviour
{
    [SerializeField, ComponentInHierarchy] private ResultsPanelController resultsPanelController;

    public void ResultsPanelProgressBarFill()
    {
        if (resultsPanelController.winPanel.activeInHierarchy)
        {
            resultsPanelController.StarProgressBarFill(resultsPanelController.ProgressBars, resultsPanelController.Stars);
            return;
        }

        if (resultsPanelController.onlineWinPanel.activeInHierarchy)
        {
            resultsPanelController.StarProgressBarFill(resultsPanelController.OnlineProgressBars, resultsPanelController.OnlineStars);
            return;
        }
    }
}
