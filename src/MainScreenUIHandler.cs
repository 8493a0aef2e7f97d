/*
 * Starts closing the main panel, waits half the length of the main animator's current state, and
 * then opens the level panel. The coroutine is started by its name.
 */
using UnityEngine;
using System.Collections;

public class MainScreenUIHandler : MonoBehaviour {

    public Animator mainPanelAnim;

    public Animator levelPanel;

    public void Play()
    {
        StartCoroutine("PlayCoroutine");
    }

    public IEnumerator PlayCoroutine()
    {
        mainPanelAnim.SetBool(Animator.StringToHash("Closed"), true);

        yield return new WaitForSeconds(mainPanelAnim.GetCurrentAnimatorStateInfo(0).length / 2);

        levelPanel.SetBool(Animator.StringToHash("Open"), true);
    }
}
