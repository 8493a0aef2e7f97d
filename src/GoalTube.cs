using System.Collections;
using UnityEngine;

/// <summary>
/// The level's goal: sits on LevelManager's FinalPoint object, next to a trigger collider. When
/// the running character touches it, the character is sucked into the tube (CharacterMover.
/// SimulateSuck from the tube's mouth to its end) and, once that animation is over, the run ends
/// as a win through GameStateController.OnGameEnding(true), as CharacterMover.Die ends it as a
/// loss. This happens once per run; a new run (OnGameStarting) arms the goal again. In the editor's
/// Edit mode the goal does nothing.
/// </summary>
public class GoalTube : MonoBehaviour
{
    /// <summary>
    /// Where the character's body is pulled to before it breaks up.
    /// </summary>
    [SerializeField]
    private Transform tubeMouth;

    /// <summary>
    /// Where the pieces of the character fly to.
    /// </summary>
    [SerializeField]
    private Transform tubeEnd;

    /// <summary>
    /// Seconds SimulateSuck takes to pull the body to the mouth (its fixed characterSuckTime).
    /// </summary>
    private const float BodySuckTime = 0.15f;

    /// <summary>
    /// Longest flight of a piece as a multiple of ConfigDatabase.suckInTime (each piece randomly
    /// takes 0.9 to 1.1 of it).
    /// </summary>
    private const float LongestPieceFactor = 1.1f;

    private bool reached;

    private void OnEnable()
    {
        GameStateController.Instance.OnGameStarting += Arm;
    }

    private void OnDisable()
    {
        if (GameStateController.Instance != null)
        {
            GameStateController.Instance.OnGameStarting -= Arm;
        }
    }

    private void Arm()
    {
        reached = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (reached)
        {
            return;
        }

        CharacterMover mover = other.GetComponentInParent<CharacterMover>();
        if (mover == null || mover != CharacterHandler.Instance.ActualCharacter)
        {
            return;
        }

        GameStateController game = GameStateController.Instance;
        if (game.SceneMode == SceneMode.Edit || game.currentGameState == GameState.GameEnded)
        {
            return;
        }

        reached = true;
        // The character stops running: SimulateSuck holds its body still, and CharacterMover
        // kills a character whose velocity stays near 0 while its speed is above 0.
        mover.speed = 0f;
        mover.SimulateSuck(tubeMouth.position, tubeEnd.position);
        StartCoroutine(EndWithWin());
    }

    private IEnumerator EndWithWin()
    {
        yield return new WaitForSeconds(BodySuckTime + ConfigDatabase.Instance.suckInTime * LongestPieceFactor);

        GameStateController game = GameStateController.Instance;
        // A death during the animation has ended the run already.
        if (game.currentGameState == GameState.GameEnded)
        {
            yield break;
        }

        // The whole level is done, which the level-end analytics report as its percent.
        game.percent = 100;
        game.OnGameEnding(true);
    }
}
