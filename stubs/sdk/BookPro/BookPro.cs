// Stand-in for the Book - Page Curl Pro asset: a book of papers, open at currentPaper. There is no
// page-curl animation or dragging here; UpdatePages shows the two pages the open book faces, and
// Flip turns one paper as the reader's swipe would, then raises OnFlip.
using UnityEngine;
using UnityEngine.Events;

public class BookPro : MonoBehaviour
{
    /// <summary>
    /// The paper lying on the right side of the open book; the ones before it are turned over to
    /// the left.
    /// </summary>
    public int currentPaper = 0;

    public Paper[] papers = new Paper[0];

    /// <summary>
    /// Index of the last paper the reader may turn.
    /// </summary>
    public int EndFlippingPaper = 1;

    /// <summary>
    /// Raised after each page turn.
    /// </summary>
    public UnityEvent OnFlip = new UnityEvent();

    /// <summary>
    /// Turns one paper forward (towards EndFlippingPaper) or back (towards the cover); nothing
    /// happens at either end.
    /// </summary>
    public void Flip(bool forward)
    {
        int paper = currentPaper + (forward ? 1 : -1);
        if (paper < 0 || paper > EndFlippingPaper)
        {
            return;
        }
        currentPaper = paper;
        UpdatePages();
        OnFlip.Invoke();
    }

    /// <summary>
    /// Shows the back of the paper just before currentPaper (left page) and the front of
    /// currentPaper (right page), and hides every other page.
    /// </summary>
    public void UpdatePages()
    {
        for (int i = 0; i < papers.Length; i++)
        {
            papers[i].Back.SetActive(i == currentPaper - 1);
            papers[i].Front.SetActive(i == currentPaper);
        }
    }
}
