/*
 * On start, opens the lives screen when the current challenge has no lives left.
 */
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes.UI;
using Fentaza.Dreamscapes;

public class PeriodicChallengeMenuIniator : MonoBehaviour
{
    [Inject]
    private UIEvent _uiEvent;
    [Inject]
    private LifeSystem lifeSystem;
    [Inject]
    private PeriodicChallengeSystem periodicChallengeSystem;

    private void Start()
    {
        // When no challenge is current, an empty id is passed here.
        if(lifeSystem.IsPlayerLifeEmpty(periodicChallengeSystem.CurrentChallengeID))
        {
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Lives);
        }
    }
}
