// Match-three signal, declared by MatchThreeInstaller.
using Zenject;

public class GoalObjectSignal : Signal<GoalObjectSignal, IGoalObject> { }
