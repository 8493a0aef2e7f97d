/// <summary>
/// Phase of a run, held in GameStateController.currentGameState; values are only compared, never
/// saved. Awake sets None, GameStarting sets GameStarted, OnGamePaused swaps GamePaused and
/// GameStarted, and GameEnding sets GameEnded, after which CharacterMover stops reacting. InGame is
/// the running phase under the name IngamePanelController asks for.
/// </summary>
public enum GameState
{
    None,
    GameStarted,
    GamePaused,
    GameEnded,
    InGame = GameStarted
}
