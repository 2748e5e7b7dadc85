// Match-three signal, declared by MatchThreeInstaller.
using Zenject;

public class GridSignal : Signal<GridSignal, GridTile> { }
