// The signals of the home (environment) scene: decoration and quest states.
using Zenject;

namespace Fentaza.Dreamscapes.EnvironmentSignal
{
    /// <summary>
    /// Fired without data, unlike the decoration signals below, which each pass one string to their
    /// listeners.
    /// </summary>
    public class ChangeDecorationSignal : Signal<ChangeDecorationSignal> { }
    public class DecorateEditSignal : Signal<DecorateEditSignal, string> { }
    public class DecorateStateBeginSignal : Signal<DecorateStateBeginSignal, string> { }
    public class DecorateStateFinishSignal : Signal<DecorateStateFinishSignal, string> { }
    public class DecorateBeginSignal : Signal<DecorateBeginSignal, string> { }
    /// <summary>
    /// Passes a RewardDayData object to its listeners.
    /// </summary>
    public class RewardDaySignal : Signal<RewardDaySignal, RewardDayData> { }
}
