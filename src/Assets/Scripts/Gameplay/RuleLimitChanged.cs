using Zenject;

/// <summary>Fired by the GameRule when the remaining moves or time change: (current limit, previous limit).</summary>
public class RuleLimitChanged : Signal<RuleLimitChanged, float, float>
{
}
