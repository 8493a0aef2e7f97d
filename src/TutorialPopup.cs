using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup that walks the player through tutorial steps. A step lifts its target (and any extra
/// objects) above the popup's dimmed backdrop, optionally shows a pointing hand on it, and waits
/// until the target's Button has been clicked the step's number of times. Then the step's
/// closeFunction runs and the next queued step starts; after the last one the popup closes.
/// Callers open the popup first and then call ShowTutorial; steps asked for while one is showing
/// wait their turn, in order.
/// </summary>
public class TutorialPopup : DashGuiPopup
{
    private static TutorialPopup instance;

    public static TutorialPopup Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Pointing hand, kept on the current target while the step wants it.
    /// </summary>
    [SerializeField]
    private GameObject hand;

    private readonly Queue<TutorialStruct> waiting = new Queue<TutorialStruct>();
    private TutorialStruct current;
    private Button currentButton;
    private int clicksLeft;

    /// <summary>
    /// Highlighted objects, each with the Canvas added to lift it (null where the object had a
    /// Canvas of its own, which is left in place).
    /// </summary>
    private readonly Dictionary<GameObject, Canvas> highlighted = new Dictionary<GameObject, Canvas>();
    private readonly List<GameObject> additionalHighlighted = new List<GameObject>();

    private void Awake()
    {
        instance = this;
        hand.SetActive(false);
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void LateUpdate()
    {
        if (current != null && current.withHand && current.target)
        {
            hand.transform.position = current.target.transform.position;
        }
    }

    public void ShowTutorial(GameObject target, int clicks, bool withHand = true)
    {
        ShowTutorial(new TutorialStruct(target, clicks, withHand));
    }

    public void ShowTutorial(TutorialStruct tutorial)
    {
        if (current == null)
        {
            Begin(tutorial);
        }
        else
        {
            waiting.Enqueue(tutorial);
        }
    }

    /// <summary>
    /// Highlights these objects too, in place of any extra objects highlighted before; null
    /// removes the extra highlights. The current target stays highlighted.
    /// </summary>
    public void AdditionalHighlight(GameObject[] additionals)
    {
        foreach (GameObject go in additionalHighlighted)
        {
            if (current == null || go != current.target)
            {
                Unhighlight(go);
            }
        }
        additionalHighlighted.Clear();

        if (additionals == null)
        {
            return;
        }
        foreach (GameObject go in additionals)
        {
            Highlight(go);
            additionalHighlighted.Add(go);
        }
    }

    /// <summary>
    /// Ends the current step without waiting for its clicks (its closeFunction still runs) and
    /// goes on to the next queued step, or closes the popup when none is left.
    /// </summary>
    public void HideActualTutorial()
    {
        if (current != null)
        {
            Finish();
        }
    }

    protected internal override void OnWillClosed(string id)
    {
        base.OnWillClosed(id);

        // Closed from outside (or after the last step): nothing is left highlighted or waiting.
        waiting.Clear();
        EndStep();
        AdditionalHighlight(null);
    }

    private void Begin(TutorialStruct tutorial)
    {
        current = tutorial;
        clicksLeft = tutorial.clicks;

        Highlight(tutorial.target);
        AdditionalHighlight(tutorial.additionals);

        hand.SetActive(tutorial.withHand);
        if (tutorial.withHand)
        {
            hand.transform.position = tutorial.target.transform.position;
        }

        // A target without a Button (such as the recipe book) waits for HideActualTutorial.
        currentButton = tutorial.target.GetComponent<Button>();
        if (currentButton != null)
        {
            currentButton.onClick.AddListener(OnTargetClicked);
        }
    }

    private void OnTargetClicked()
    {
        clicksLeft--;
        if (clicksLeft <= 0)
        {
            Finish();
        }
    }

    private void Finish()
    {
        TutorialStruct finished = current;
        EndStep();
        if (waiting.Count > 0)
        {
            Begin(waiting.Dequeue());
        }

        // Runs after the next step has started, so a step it asks for queues behind that one.
        if (finished.closeFunction != null)
        {
            finished.closeFunction();
        }

        if (current == null)
        {
            AdditionalHighlight(null);
            CloseThis();
        }
    }

    /// <summary>
    /// Stops listening to the current target and takes its highlight and the hand away.
    /// </summary>
    private void EndStep()
    {
        if (current == null)
        {
            return;
        }
        if (currentButton != null)
        {
            currentButton.onClick.RemoveListener(OnTargetClicked);
            currentButton = null;
        }
        if (!additionalHighlighted.Contains(current.target))
        {
            Unhighlight(current.target);
        }
        hand.SetActive(false);
        current = null;
    }

    /// <summary>
    /// Draws the object above the popup by giving it a Canvas with its own sorting.
    /// </summary>
    private void Highlight(GameObject go)
    {
        if (highlighted.ContainsKey(go))
        {
            return;
        }
        Canvas canvas = null;
        if (go.GetComponent<Canvas>() == null)
        {
            canvas = go.AddComponent<Canvas>();
            canvas.overrideSorting = true;
        }
        highlighted.Add(go, canvas);
    }

    private void Unhighlight(GameObject go)
    {
        Canvas canvas;
        if (!highlighted.TryGetValue(go, out canvas))
        {
            return;
        }
        highlighted.Remove(go);
        if (canvas != null)
        {
            Destroy(canvas);
        }
    }
}
