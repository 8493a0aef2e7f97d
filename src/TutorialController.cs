/*
 * Drives the tutorial by pausing and resuming the game in response to states raised through
 * onChangedTutorialPickup, and by watching the primary mouse button. A tap warning stays paused
 * until the button is released. A hold warning stays paused until the button is held, and pauses
 * again whenever it is released. On each game start, the controller activates itself and its
 * pickups only for tutorial games in Play mode.
 */
using System;
using UnityEngine;

public class TutorialController : MonoBehaviour {
    public Action<TutorialState> onChangedTutorialPickup = delegate { };

    private TutorialPickup[] tutorialPickups;

    private float prevTimeScale = 1f;
    private TutorialState tutorialState;

    private static TutorialController instance;

    public static TutorialController Instance {
        get {
            if (instance == null) {
                instance = GameObject.FindObjectOfType<TutorialController>();
            }

            return instance;
        }
    }

    private void Awake() {
        instance = this;

        // Routes the public event into the handler, so pickups that raise it change the tutorial
        // state.
        onChangedTutorialPickup += OnChangedTutorialPickup;
        tutorialPickups = GetComponentsInChildren<TutorialPickup>(true); // true = include disabled
        // Subscribed for the controller's whole life, as OnStartTutorialGame also deactivates it.
        GameStateController.Instance.OnGameStarting += OnStartTutorialGame;
    }

    private void OnStartTutorialGame() {
        // Resumes before any check, so the saved time scale is restored even when the tutorial
        // then deactivates.
        ResumeGame();
        if (GameStateController.Instance.SceneMode == SceneMode.Play && GameStateController.Instance.isTutorialGame) {
            tutorialControllerActive = true;
            gameObject.SetActive(true);
            Initialize();
        } else {
            tutorialControllerActive = false;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Re-enables every pickup found in Awake, including ones deactivated earlier.
    /// </summary>
    private void Initialize() {
        foreach (TutorialPickup pickup in tutorialPickups) {
            pickup.gameObject.SetActive(true);
        }
    }

    private void OnDestroy() {
        GameStateController.Instance.OnGameStarting -= OnStartTutorialGame;
    }

    /// <summary>
    /// Input is read only while active; since a time scale of 0 does not stop Update, clicks still
    /// register during a pause.
    /// </summary>
    private void Update() {
        if (focus) {
            if (!tutorialControllerActive) {
                return;
            }

            if (Input.GetMouseButtonUp(0)) {
                OnClickUp();
            } else if (Input.GetMouseButton(0)) {
                OnClickHold();
            }
        }
    }

    private void OnChangedTutorialPickup(TutorialState state) {
        tutorialState = state;

        switch (state) {
        case TutorialState.None:
            holdWarning = false;
            break;
        case TutorialState.TapWarning:
            // Skipped when the character has already jumped, which leaves the game running.
            if (!CharacterHandler.Instance.ActualCharacter.jumped) {
                holdWarning = false;
                PauseGame();
                UIHandler.Instace.ShowTutorial(true);
            }

            break;
        case TutorialState.HoldWarning:
            holdWarning = true;
            PauseGame();
            UIHandler.Instace.ShowTutorial(false);
            InputEnable();
            break;
        case TutorialState.InputEnable:
            InputEnable();
            break;
        case TutorialState.InputDisable:
            InputDisable();
            break;
        }
    }

    private void OnClickUp() {
        // Releasing the button ends a paused tap warning; during a hold warning, releasing while
        // the game runs pauses again and shows the hold prompt.
        if (tutorialState == TutorialState.TapWarning && IsPausedGame()) {
            ResumeGame();
            UIHandler.Instace.HideTutorial();
        } else {
            if (tutorialState == TutorialState.HoldWarning && !IsPausedGame()) {
                PauseGame();
                UIHandler.Instace.ShowTutorial(false);
            }
        }
    }

    private void OnClickHold() {
        // Holding the button resumes a paused hold warning.
        if (tutorialState == TutorialState.HoldWarning && IsPausedGame()) {
            ResumeGame();
            UIHandler.Instace.HideTutorial();
        }
    }

    private void InputEnable() {
        InputManager.Instance.inputEnabled = true;
    }

    private void InputDisable() {
        InputManager.Instance.inputEnabled = false;
    }

    /// <summary>
    /// Reads the state that GameStateController sets from OnGamePaused, which PauseGame and
    /// ResumeGame raise.
    /// </summary>
    private bool IsPausedGame() {
        return GameStateController.Instance.currentGameState == GameState.GamePaused;
    }

    /// <summary>
    /// Saves the current time scale so that ResumeGame can restore it.
    /// </summary>
    private void PauseGame() {
        prevTimeScale = Time.timeScale;
        Profile.Instance.TimeScaler(0);
        GameStateController.Instance.OnGamePaused(true);
    }

    private void ResumeGame() {
        Profile.Instance.TimeScaler(prevTimeScale);
        GameStateController.Instance.OnGamePaused(false);
    }

    #region inspector
    bool focus = true;
    bool tutorialControllerActive;
    bool holdWarning;
    #endregion
}
