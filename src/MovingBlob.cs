/*
 * Shows the player's selected blob on a level-select button and moves it between buttons.
 * Initialize must run first: it builds the character from the selected blob's recipe and records
 * the starting button. Travel plays a jump-in animation and expands the current tube. If the
 * target is the current button, the blob is hidden; otherwise it reappears on the target with a
 * jump-out animation. The callback runs at the end in both cases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingBlob : MonoBehaviour {
    private const string JumpInTubeAnimationName = "JumpInTube";
    private const string JumpOutTubeAnimationName = "JumpOutTube";

    public Animator anim;

    [SerializeField]
    private UICharacterController sampleChar;

    public UICharacterController initializedChar;

    private LevelButton currentlyOnThisButton;
    public void Initialize(LevelButton defaultButton) {
        currentlyOnThisButton = defaultButton;

        // Create Char from blob
        if (initializedChar != null) {
            // Replaces any character from an earlier Initialize, so repeated calls leave only one
            // copy.
            Destroy(initializedChar.gameObject);
        }

        int selectedBlob = Profile.Instance.GetPlayerData().selectedBlobId;
        UICharacterController uiChar = Profile.Instance.GetPlayerData().OwnBlobs[selectedBlob].blobRecipe.UICharacter;
        initializedChar = Instantiate(uiChar.gameObject, sampleChar.transform.parent.transform).GetComponent<UICharacterController>();
        initializedChar.transform.localPosition = sampleChar.transform.localPosition;
        // The added canvas with overrideSorting lets the character draw with its own sort order
        // rather than its parent canvas's.
        var can = initializedChar.gameObject.AddComponent<Canvas>();
        can.overrideSorting = true;
        initializedChar.ChangeState(UICharacterStates.Idle);
        sampleChar.gameObject.SetActive(false);
        StartCoroutine(WaitForsWidthSetup(defaultButton));
    }

    private IEnumerator WaitForsWidthSetup(LevelButton defaultButton) {
        // Positions after a 0.2 second delay; a missing or destroyed button puts the blob at the
        // world origin instead.
        yield return new WaitForSeconds(0.2f);

        if (!defaultButton) {
            transform.position = Vector3.zero;
            yield break;
        }
        transform.position = defaultButton.blobPosition.transform.position;
    }

    public void Travel(LevelButton to, System.Action cb) {
        StartCoroutine(Traveling(to, cb));
    }

    private IEnumerator Traveling(LevelButton to, System.Action cb) {
        anim.Play(JumpInTubeAnimationName, 0, 0);
        currentlyOnThisButton.ExpandTube(0.8f);
        // Waits one frame so the animator reports the newly played state before its length is
        // read.
        yield return null;
        yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length);
        // Jump into tube sound stop
        SoundManager.Instance.StopLoopedSound("gravityJelly");

        // Choosing the current button again hides the blob instead of moving it; the callback
        // still runs.
        if (currentlyOnThisButton == to) {
            // go back
            gameObject.SetActive(false);
            if (cb != null) cb();
            yield break;
        } else {
            transform.position = to.blobPosition.position;

            // Expand Tube
            to.ExpandTube(0.5f, true);

            anim.Play(JumpOutTubeAnimationName, 0, 0);
            yield return null;
            yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length);

            // Jump out of tube sound stop
            SoundManager.Instance.StopLoopedSound("gravityJelly");
            currentlyOnThisButton = to;
            if (cb != null) cb();
        }
    }
}
