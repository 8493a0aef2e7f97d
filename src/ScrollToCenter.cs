using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slides a horizontal scroll view so a chosen child of its content ends up at the view's centre
/// (the scroll rect's own position). The callers' views scroll sideways (the glass carousel picks
/// its nearest glass by x, the level map reads its horizontal position), so only x moves.
/// </summary>
public class ScrollToCenter : MonoBehaviour
{
    public ScrollRect scroll;

    /// <summary>
    /// Seconds a snap takes.
    /// </summary>
    [SerializeField]
    private float snapTime = 0.25f;

    private Coroutine snapping;

    /// <summary>
    /// Starts moving the content; onDone runs once the target is centred. A new snap replaces one
    /// still running, whose onDone is then dropped.
    /// </summary>
    public void SnapTo(RectTransform target, Action onDone = null)
    {
        if (snapping != null)
        {
            StopCoroutine(snapping);
        }
        snapping = StartCoroutine(Snap(target, onDone));
    }

    private IEnumerator Snap(RectTransform target, Action onDone)
    {
        // Inertia left from a drag would fight the snap.
        scroll.velocity = Vector2.zero;

        RectTransform content = scroll.content;
        // The view's centre is the scroll rect's own position; the target moves with the content,
        // so the needed shift is known at the start.
        float startX = content.position.x;
        float endX = startX + (scroll.transform.position.x - target.position.x);

        float t = 0f;
        while (t < snapTime)
        {
            t += Time.deltaTime;
            float k = Mathf.Clamp01(t / snapTime);
            // Ease in and out.
            k = k * k * (3f - 2f * k);
            content.position = new Vector3(Mathf.Lerp(startX, endX, k), content.position.y, content.position.z);
            yield return null;
        }
        content.position = new Vector3(endX, content.position.y, content.position.z);

        snapping = null;
        if (onDone != null)
        {
            onDone();
        }
    }
}
