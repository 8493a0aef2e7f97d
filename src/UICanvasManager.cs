/*
 * Swaps the in-game UI canvas for the win or lose canvas when GameStateController raises its
 * game-ending event.
 */
using UnityEngine;

public class UICanvasManager : MonoBehaviour
{
    public GameObject uiCanvas;
    public GameObject winCanvas;
    public GameObject loseCanvas;

    void OnEnable()
    {
        // Subscribes on each enable; Awake has already set the starting canvases by then.
        GameStateController.Instance.OnGameEnding += GameEnding;
    }

    void Awake()
    {
        uiCanvas.SetActive(true);
        winCanvas.SetActive(false);
        loseCanvas.SetActive(false);
    }

    void GameEnding(bool win)
    {
        if (win)
        {
            uiCanvas.SetActive(false);
            winCanvas.SetActive(true);
        }
        else
        {
            uiCanvas.SetActive(false);
            loseCanvas.SetActive(true);
        }
    }
}
