/*
 * Base panel that plays a one-second camera transition instead of the base animation when
 * isTransition is set. The flag comes from ButtonActiveTransition or from the first
 * "GUIPanelMessage" hashtable that has an "isTransition" key. OnOpened then clears it unless the
 * previously loaded panel carries a TransitionGuiPanel component.
 */
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;

public class DashGuiPanel : GuiAnimatorControlledByPanel
{
    protected bool isTransition;

    protected bool shouldReceiveMessages = true;

    protected override void StartOpenedAnimation()
    {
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

    public void ButtonActiveTransition()
    {
        isTransition = true;
    }

    protected internal override void OnOpened(Dictionary<object, object> messages)
    {
        if (shouldReceiveMessages)
        {
            var messageArray = ALLETOR.Messenger.Messenger.Instance.ReceiveMessage("GUIPanelMessage");

            // Only the first hashtable that has the key counts; any later ones are ignored.
            foreach (Hashtable item in messageArray)
            {
                if (item.Contains("isTransition"))
                {
                    isTransition = (bool)item["isTransition"];
                    break;
                }
            }
        }
        base.OnOpened(messages);

        var previousPanel = ALLETOR.GuiManager.GuiPanelManager.Instance.GetLoadedPanelWithId(ALLETOR.GuiManager.GuiPanelManager.Instance.GetPreviousPanelID());

        // Runs after base.OnOpened and overrides both the message and the button flag. With no
        // previous panel, or a previous panel without TransitionGuiPanel, no transition plays.
        if (previousPanel == null || previousPanel.GetComponent<TransitionGuiPanel>() == null)
        {
            isTransition = false;
        }
    }

    IEnumerator OpenTransition()
    {
        float transitionDuration = 1;

        CameraTransitioner.Instance.TransitionIn(transitionDuration);
        yield return new WaitForSeconds(transitionDuration);
        onAnmationEnded();
    }

    IEnumerator CloseTransition()
    {
        float transitionDuration = 1;

        // Unlike the popup version, the flag is not cleared here; OnOpened decides it again on the
        // next open.
        CameraTransitioner.Instance.TransitionOut(transitionDuration);
        yield return new WaitForSeconds(transitionDuration);
        onAnmationEnded();
    }
}
