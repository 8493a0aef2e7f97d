using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Two-state button on a Button: state 1 shows onObject, state 0 shows offObject. A click flips
/// the state and then calls onToggle with the new state. Initialize only sets and shows a state,
/// without onToggle, so handlers may call it to push the toggle back.
/// </summary>
public class ToggleButton : MonoBehaviour
{
    [SerializeField]
    private GameObject onObject;

    [SerializeField]
    private GameObject offObject;

    /// <summary>
    /// Starting state when nobody calls Initialize, as in the level editor's camera toggle, which
    /// starts in paint mode (state 1).
    /// </summary>
    [SerializeField]
    private int state = 1;

    public Action<int> onToggle;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Toggle);
        Show();
    }

    public void Initialize(int state)
    {
        this.state = state;
        Show();
    }

    /// <summary>
    /// Looks the Button up on each call, so it also works on a toggle that was never active.
    /// </summary>
    public void SetInteractable(bool interactable)
    {
        GetComponent<Button>().interactable = interactable;
    }

    private void Toggle()
    {
        state = state == 0 ? 1 : 0;
        Show();
        if (onToggle != null)
        {
            onToggle(state);
        }
    }

    private void Show()
    {
        if (onObject)
        {
            onObject.SetActive(state != 0);
        }
        if (offObject)
        {
            offObject.SetActive(state == 0);
        }
    }
}
