// Match-three signal, declared by MatchThreeInstaller.
using Zenject;

public class PlayerMoveSignal : Signal<PlayerMoveSignal, bool> { }
