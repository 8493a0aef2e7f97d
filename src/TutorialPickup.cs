using UnityEngine;

/// <summary>
/// Reports its tutorial state to the <see cref="TutorialController"/> when touched.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class TutorialPickup : MonoBehaviour {
    /// <summary>
    /// Tutorial step sent to the controller on every trigger entry; repeated entries report it
    /// again.
    /// </summary>
    public TutorialState tutorialState;

    private CharacterMover character;

    private void OnEnable() {
        if (!this.character) {
            this.character = CharacterHandler.Instance.ActualCharacter;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        TutorialController.Instance.onChangedTutorialPickup(this.tutorialState);
    }
}
