/*
 * Auto-scrolls the credits downward at _speed normalized units per second, wrapping back to the
 * top, and pauses while the player drags.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsController : MonoBehaviour
{
    [SerializeField]
    private ScrollRect scroll;

    [SerializeField]
    [Range(0f, 1f)]
    public float _speed = 0.05f;
    private float normalisedPos;
    private bool onDrag;

    void OnEnable()
    {
        normalisedPos = scroll.verticalNormalizedPosition = 1f;
    }

    void Update()
    {
        if (!onDrag)
        {
            normalisedPos -= Time.deltaTime * _speed;

            if (normalisedPos < 0)
            {
                // Wraps instead of clamping. For example, -0.02 becomes 0.98, just below the top.
                normalisedPos++;
            }

            scroll.verticalNormalizedPosition = normalisedPos;
        }
    }

    public void OnDragBegin()
    {
        onDrag = true;
    }

    public void OnDragEnd()
    {
        // Resumes from wherever the drag left the view.
        normalisedPos = scroll.verticalNormalizedPosition;
        onDrag = false;
    }
}
