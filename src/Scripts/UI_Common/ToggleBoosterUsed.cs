/*
 * Turns the in-game booster signal into two inspector events: any booster type other than NONE
 * raises eventOnBoosterActivated, and NONE raises eventOnBoosterDeactivated. It listens only while
 * the component is enabled, and subclasses can extend the virtual enable and disable hooks.
 */
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;

public class ToggleBoosterUsed : MonoBehaviour
{
	[Inject]
    private InGameBoosterActivatedSignal inGameBoosterActivatedSignal;

    public UnityEvent eventOnBoosterActivated;
    public UnityEvent eventOnBoosterDeactivated;

    protected virtual void OnEnable()
    {
        inGameBoosterActivatedSignal.Listen(HandleInGameBoosterActivated);
    }

    protected virtual void OnDisable()
    {
        inGameBoosterActivatedSignal.Unlisten(HandleInGameBoosterActivated);
    }

    private void HandleInGameBoosterActivated(BoosterType boosterType)
    {
        if (boosterType != BoosterType.NONE)
        {
            if (eventOnBoosterActivated != null)
            {
                eventOnBoosterActivated.Invoke();
            }
        }
        else
        {
            if (eventOnBoosterDeactivated != null)
            {
                eventOnBoosterDeactivated.Invoke();
            }
        }
    }
}
