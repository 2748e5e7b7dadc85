// The signals of the home-scene tutorial: a tutorial sequence or step is triggered by its id.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class EnvironmentTutorialSignals
    {
        public class SignalOnTriggerSequence : Signal<SignalOnTriggerSequence, string> { }
        public class SignalOnTriggerStep : Signal<SignalOnTriggerStep, string> { }
        public class SignalTriggerTutorialStep : Signal<SignalTriggerTutorialStep, string> { }
    }
}
