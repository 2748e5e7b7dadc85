// Match-three signal, declared by MatchThreeInstaller.
using Zenject;

public class TutorialEndSignal : Signal<TutorialEndSignal> { }
