// A home-scene tutorial step: besides what it shows, the actions to run when the step starts and when it is finished.
using UnityEngine;
using UnityEngine.Events;

namespace Fentaza.Dreamscapes.Tutorial
{
    [CreateAssetMenu(menuName = "Match 3/Tutorial Data/Environment Tutorial Data", fileName = "Environment Tutorial Data", order = 8)]
    public class EnvironmentTutorialData : TutorialData
    {
        public UnityEvent OnStartActions = new UnityEvent();
        public UnityEvent OnFinishActions = new UnityEvent();
    }
}
