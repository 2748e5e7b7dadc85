// Match-three signal, declared by MatchThreeInstaller.
using Zenject;

public class PlayerPickSignal : Signal<PlayerPickSignal, Tile> { }
