// Fired by the GameRule when the remaining moves or time change: (current limit, previous limit).
using Zenject;

public class RuleLimitChanged : Signal<RuleLimitChanged, float, float>
{
}
