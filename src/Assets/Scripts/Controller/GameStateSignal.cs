// Match-three signal, declared by MatchThreeInstaller.
using Zenject;

public class GameStateSignal : Signal<GameStateSignal, GameState> { }
