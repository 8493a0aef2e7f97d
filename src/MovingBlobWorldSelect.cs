/*
 * Shows the player's selected blob on a world-select button and animates it between buttons.
 * Initialize builds the character from the selected blob's recipe and records the start button.
 * Update keeps the blob on that button's idle point whenever no travel is running. Travelling to
 * the same button plays one jump in place. Travelling elsewhere runs four eased phases of one
 * animation length each: out through the source's exit points while fading out, in through the
 * target's exit points in reverse while fading in, then down to the target's idle point, with
 * scale following each point's fakeZ.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingBlobWorldSelect : MonoBehaviour {
    private const string JumpingAnimation = "Jump";

    public Animator anim;

    [SerializeField]
    private UICharacterController sampleChar;

    public UICharacterController initializedChar;
    public CanvasGroup cGroup;

    /// <summary>
    /// Eases each travel phase: its value at t/animLength is the blend factor used for position and
    /// scale.
    /// </summary>
    public AnimationCurve positionCurve;

    private WorldButton currentlyOnThisButton;

    public void Initialize(WorldButton defaultButton) {
        currentlyOnThisButton = defaultButton;

        currentTargetPosition = defaultButton.blobIdlePosition;

        // Create Char from blob
        if (initializedChar != null) {
            Destroy(initializedChar.gameObject);
        }

        int selectedBlob = Profile.Instance.GetPlayerData().selectedBlobId;
        UICharacterController uiChar = Profile.Instance.GetPlayerData().OwnBlobs[selectedBlob].blobRecipe.UICharacter;
        initializedChar = Instantiate(uiChar.gameObject, sampleChar.transform.parent.transform).GetComponent<UICharacterController>();
        initializedChar.transform.localPosition = sampleChar.transform.localPosition;
        var can = initializedChar.gameObject.AddComponent<Canvas>();
        can.overrideSorting = true;
        initializedChar.ChangeState(UICharacterStates.Idle);
        sampleChar.gameObject.SetActive(false);
        StartCoroutine(WaitForsWidthSetup(defaultButton));

        // disable Animator
        initializedChar.anim.enabled = false;
    }

    private IEnumerator WaitForsWidthSetup(WorldButton defaultButton) {
        // Waits a single frame before snapping to the button's idle position, or to the world
        // origin when no button is given.
        yield return null;

        if (!defaultButton) {
            transform.position = Vector3.zero;
            yield break;
        }
        transform.position = defaultButton.blobIdlePosition.position;
    }

    private bool travelling = false;
    private WorldSelectBlobPosition currentTargetPosition;

    /// <summary>
    /// While idle, follows the target every frame, so the blob tracks the button if it moves; the
    /// travelling flag suspends this so the coroutine alone drives position.
    /// </summary>
    private void Update() {
        if (!travelling && currentTargetPosition != null) {
            transform.position = currentTargetPosition.position;
        }
    }

    public void Travel(WorldButton to, System.Action cb) {
        StartCoroutine(Traveling(to, cb));
    }

    private IEnumerator Traveling(WorldButton to, System.Action cb) {
        travelling = true;

        #region Same World
        // Same button: only a jump in place lasting one animation length, then the callback.
        if (currentlyOnThisButton == to) {
            anim.Play(JumpingAnimation, 0, 0);
            yield return null;
            yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length);

            travelling = false;
            if (cb != null) cb();
            yield break;
        }
        #endregion

        #region OtherWorld
        // Get from stuff
        WorldButton from = currentlyOnThisButton;
        // The scale at travel start is the baseline; at each waypoint the scale is the baseline
        // divided by fakeZ times zMultiplier. For example, fakeZ 10 gives a divisor of 2 and half
        // size, and fakeZ 5 gives the baseline.
        Vector3 defaultLocalScaleAtZeroZ = transform.localScale;
        float zMultiplier = 0.2f;



        anim.Play(JumpingAnimation, 0, 0);
        yield return null;
        // This length, read after one frame, times all four phases below, including each replay of
        // the jump.
        float animLength = anim.GetCurrentAnimatorStateInfo(0).length;

        #region InitialJump
        // Initial Jump

        float t = 0;
        while (t <= animLength) {
            t += Time.deltaTime;
            transform.position = Vector3.Lerp(from.blobIdlePosition.position, from.blobExitJumpPosition.position, positionCurve.Evaluate(t / animLength));
            transform.localScale = Vector3.Lerp(defaultLocalScaleAtZeroZ, defaultLocalScaleAtZeroZ * 1 / (from.blobExitJumpPosition.fakeZ * zMultiplier), positionCurve.Evaluate(t / animLength));
            yield return null;
        }
        #endregion

        #region JumpOut
        // Jump from from bubble
        anim.Play(JumpingAnimation, 0, 0);

        t = 0;
        while (t <= animLength) {
            t += Time.deltaTime;
            transform.position = Vector3.Lerp(from.blobExitJumpPosition.position, from.blobExitJumpPosition2.position, positionCurve.Evaluate(t / animLength));
            transform.localScale = Vector3.Lerp(defaultLocalScaleAtZeroZ * 1 / (from.blobExitJumpPosition.fakeZ * zMultiplier), defaultLocalScaleAtZeroZ * 1 / (from.blobExitJumpPosition2.fakeZ * zMultiplier), positionCurve.Evaluate(t / animLength));
            // Fades the whole group out linearly while leaving the source button.
            cGroup.alpha = Mathf.Lerp(1, 0, t / animLength);
            yield return null;
        }
        #endregion
        //BLENDING
        #region JumpIn
        // Jump in to bubble
        anim.Play(JumpingAnimation, 0, 0);

        t = 0;
        while (t <= animLength) {
            t += Time.deltaTime;
            // The arrival path runs the target's waypoints in reverse, from exit2 to exit, while
            // fading back in.
            transform.position = Vector3.Lerp(to.blobExitJumpPosition2.position, to.blobExitJumpPosition.position, positionCurve.Evaluate(t / animLength));
            transform.localScale = Vector3.Lerp(defaultLocalScaleAtZeroZ * 1 / (to.blobExitJumpPosition2.fakeZ * zMultiplier), defaultLocalScaleAtZeroZ * 1 / (to.blobExitJumpPosition.fakeZ * zMultiplier), positionCurve.Evaluate(t / animLength));
            cGroup.alpha = Mathf.Lerp(0, 1, t / animLength);
            yield return null;
        }
        #endregion

        #region FinalIdle
        // Final jump out of the other world, the blob needs to idle on the button
        anim.Play(JumpingAnimation, 0, 0);

        t = 0;
        while (t <= animLength) {
            t += Time.deltaTime;
            transform.position = Vector3.Lerp(to.blobExitJumpPosition.position, to.blobIdlePosition.position, positionCurve.Evaluate(t / animLength));
            transform.localScale = Vector3.Lerp(defaultLocalScaleAtZeroZ * 1 / (to.blobExitJumpPosition.fakeZ * zMultiplier), defaultLocalScaleAtZeroZ, positionCurve.Evaluate(t / animLength));
            yield return null;
        }

        // Snaps to the exact idle position, since the last eased step need not land on it.
        transform.position = to.blobIdlePosition.position;
        #endregion

        #endregion

        // Update resumes following the new button's idle point only after these fields are set.
        currentlyOnThisButton = to;
        currentTargetPosition = currentlyOnThisButton.blobIdlePosition;
        travelling = false;
        if (cb != null) cb();
    }
}
