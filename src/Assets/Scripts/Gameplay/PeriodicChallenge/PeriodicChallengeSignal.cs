/*
 * Nested Zenject signal types for periodic challenges. Three of them carry a string, and the
 * others carry nothing. The finished signal's string is a challenge id, which the system's handler
 * uses to remove that challenge's widget.
 */
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class PeriodicChallengeSignal
    {
        public class LevelChangedSignal : Signal<LevelChangedSignal, string> { }
        public class LifeChangedSignal : Signal<LifeChangedSignal, string> { }
        public class PeriodicChallengeClaimRewardSignal : Signal<PeriodicChallengeClaimRewardSignal> { }
        public class PeriodicChallengeFinishedSignal : Signal<PeriodicChallengeFinishedSignal, string> { }
        public class PeriodicLevelCheckSignal : Signal<PeriodicLevelCheckSignal> { }
        public class PeriodicLevelCheckResultSignal : Signal<PeriodicLevelCheckResultSignal> { }
        public class PeriodicLevelUpdateConditionSignal : Signal<PeriodicLevelUpdateConditionSignal> { }
    }
}
