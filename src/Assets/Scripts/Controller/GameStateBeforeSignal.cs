// Match-three signal, declared by MatchThreeInstaller.
using Zenject;

public class GameStateBeforeSignal : Signal<GameStateBeforeSignal, GameState, GameState> { }
