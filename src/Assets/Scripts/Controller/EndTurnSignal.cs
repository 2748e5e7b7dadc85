// Match-three signal, declared by MatchThreeInstaller.
using Zenject;

public class EndTurnSignal : Signal<EndTurnSignal> { }
