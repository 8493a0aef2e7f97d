/*
 * Shows a one-second intro and then opens the "Ingame Panel", unless SkipIntroAnimation stops the
 * coroutine and opens that panel at once. The running flag is readable through
 * `runningIntroAnimation`.
 */
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using UnityEngine;

public class IntroAnimationPanel : DashGuiPanel
{
    private Coroutine introAnimation;

    private bool isRunningIntroAnimation = true;

    public bool runningIntroAnimation
    {
        get
        {
            return this.isRunningIntroAnimation;
        }
    }

    public void SkipIntroAnimation()
    {
        if (this.introAnimation != null)
        {
            StopCoroutine(this.introAnimation);
        }
        this.isRunningIntroAnimation = false;
        GuiPanelManager.Instance.OpenPanel("Ingame Panel", null);
    }


    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);
        // The coroutine handle is kept so that SkipIntroAnimation can stop it before it opens the
        // panel a second time.
        this.introAnimation = StartCoroutine(StartIngamePanel());
    }

    private IEnumerator StartIngamePanel()
    {
        isRunningIntroAnimation = true;
        yield return new WaitForSeconds(1f);
        isRunningIntroAnimation = false;
        GuiPanelManager.Instance.OpenPanel("Ingame Panel", null);
    }
}
