// The owner of the match-three game state.
public interface IGameController
{
    GameState prevGameState { get; }
    GameState currentGameState { get; }
    void ChangeGameState(GameState newGameState);
}
