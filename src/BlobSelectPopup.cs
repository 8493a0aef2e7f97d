/*
 * A popup whose open and close run either the base animation or, when isTransition is set, a
 * one-second camera transition that then reports the animation as ended. ButtonActiveTransition
 * arms the flag before opening, so only the next open and close pair uses the transition.
 * BackButton closes every popup, not just this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlobSelectPopup : DashGuiPopup
{
    protected bool isTransition;
    protected bool shouldReceiveMessages = true;

    protected override void StartOpenedAnimation()
    {
        // Both branches must end in onAnmationEnded, the base animation's own way or the
        // coroutine's, or the panel manager never sees the open finish.
        if (isTransition)
        {
            StartCoroutine(OpenTransition());
        }
        else
        {
            base.StartOpenedAnimation();
        }
    }

    protected override void StartClosedAnimation()
    {
        if (isTransition)
        {
            StartCoroutine(CloseTransition());
        }
        else
        {
            base.StartClosedAnimation();
        }
    }

    /// <summary>
    /// Set from a button before opening so the next open and close use the transition; the close
    /// transition clears it.
    /// </summary>
    public void ButtonActiveTransition()
    {
        isTransition = true;
    }

    public void PlayButton()
    {
    }

    protected internal override void OnOpened(Dictionary<object, object> messages)
    {
        if (shouldReceiveMessages)
        {
            var hashtabels = new List<Hashtable>();

            foreach (Hashtable item in hashtabels)
            {
                if (item.Contains("isTransition"))
                {
                    isTransition = (bool)item["isTransition"];
                    break;
                }
            }
        }
        base.OnOpened(messages);
    }

    public void BackButton()
    {
        ALLETOR.GuiManager.GuiPanelManager.Instance.CloseAllPopup(false);
    }

    IEnumerator OpenTransition()
    {
        // Hard-coded to one second, and the same value is given to the transitioner and to the
        // wait, so they stay in step.
        float transitionDuration = 1;

        CameraTransitioner.Instance.TransitionIn(transitionDuration);
        // Waits exactly as long as the camera effect runs so that onAnmationEnded fires only after
        // the transition is over.
        yield return new WaitForSeconds(transitionDuration);
        onAnmationEnded();
    }

    IEnumerator CloseTransition()
    {
        float transitionDuration = 1;

        CameraTransitioner.Instance.TransitionOut(transitionDuration);
        yield return new WaitForSeconds(transitionDuration);
        // Cleared before signalling the end, so a later open uses the base animation unless the
        // button arms the flag again.
        isTransition = false;
        onAnmationEnded();
    }
}
