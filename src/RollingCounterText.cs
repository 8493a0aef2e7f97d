/*
 * Animates a number rolling from one value to another. GetReadyForCounting builds a column of
 * cloned labels, one per value, under a new root. Count then hides the real label, and a coroutine
 * slides the column up until the target value sits where the first value began, then shows the
 * real label again with the target.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RollingCounterText : MonoBehaviour
{
    public Text mainCounterText;
    int currFrom = -1;
    int currTo = -1;
    RectTransform root;

    private void GetReadyForCounting(int from, int tar)
    {
        if(root != null)
        {
            // A roll still running stops, and its hidden label shows again to be cloned.
            StopAllCoroutines();
            mainCounterText.gameObject.SetActive(true);
            Destroy(root.gameObject);
        }

        // Example: from 3 to 7 gives five clones, with "3" at the label's place and "7" four label
        // heights below it; when tar is below from, no clones are made.
        int diff = tar - from;
        root = new GameObject().AddComponent<RectTransform>();
        root.gameObject.name = "CounterTexts";
        root.SetParent(mainCounterText.transform.parent);
        root.anchoredPosition = Vector2.zero;

        for (int i = 0; i < diff + 1; i++)
        {
            Instantiate(mainCounterText.gameObject, mainCounterText.transform.position - Vector3.up * i * mainCounterText.rectTransform.rect.height, Quaternion.identity, root.transform).
                GetComponent<Text>().text = (from + i).ToString();
        }
    }


    /// <summary>
    /// Rolls the counter from from to tar.
    /// </summary>
    public void Count(int from, int tar, float countTime = 1.5f)
    {
        this.currFrom = from;
        this.currTo = tar;
        // The countTime argument is replaced with 0.05 seconds per step, so 3 to 7 rolls in 0.2
        // seconds; a negative result skips the roll loop entirely.
        countTime = (tar - from) * 0.05f;
        GetReadyForCounting(from, tar);

        mainCounterText.gameObject.SetActive(false);
        mainCounterText.text = tar.ToString();
        StartCoroutine(Count(countTime));
    }

    private IEnumerator Count(float countTime)
    {
        Vector3 tarPosition = root.transform.position + Vector3.up * (currTo - currFrom) * mainCounterText.rectTransform.rect.height;
        Vector3 currPosition = root.transform.position;
        float timer = 0;

        while(timer <= countTime)
        {
            // Unscaled time keeps the roll moving while the game's time scale is 0. Vector3.Lerp
            // clamps its factor, so the last step lands exactly on the target.
            timer += Time.unscaledDeltaTime;
            root.transform.position = Vector3.Lerp(currPosition, tarPosition, timer / countTime);
            yield return null;
        }

        // The column is hidden, not destroyed; the next Count destroys it.
        root.gameObject.SetActive(false);
        mainCounterText.gameObject.SetActive(true);
    }
}
