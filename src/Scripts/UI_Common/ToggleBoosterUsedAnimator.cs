/*
 * Plays Animator triggers in response to the booster signal handled by its base class: the "on"
 * trigger when a booster activates and the "off" trigger when it clears. It does this by adding
 * its own handlers to the base class's UnityEvents.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ToggleBoosterUsedAnimator : ToggleBoosterUsed
{
    private Animator _animator;

    /// <summary>
    /// These names must match trigger parameters defined on the Animator.
    /// </summary>
    public string triggerOnParameterName = "Trigger-Enter";
    public string triggerOffParameterName = "Trigger-Exit";

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    protected override void OnEnable()
    {
        // The base subscribes to the signal first. The listeners below join the same UnityEvents,
        // so inspector-assigned listeners keep firing alongside the trigger.
        base.OnEnable();
        eventOnBoosterActivated.AddListener(HandleBoosterActivated);
        eventOnBoosterDeactivated.AddListener(HandleBoosterDeactivated);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Removing on disable keeps repeated enable cycles from stacking duplicate trigger calls.
        eventOnBoosterActivated.RemoveListener(HandleBoosterActivated);
        eventOnBoosterDeactivated.RemoveListener(HandleBoosterDeactivated);
    }

    private void HandleBoosterActivated()
    {
        if (_animator != null)
        {
            _animator.SetTrigger(triggerOnParameterName);
        }
    }

    private void HandleBoosterDeactivated()
    {
        if (_animator != null)
        {
            _animator.SetTrigger(triggerOffParameterName);
        }
    }
}
