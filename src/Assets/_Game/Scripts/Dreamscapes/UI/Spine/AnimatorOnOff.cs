/*
 * Drives an Animator through "On" and "Off" triggers and remembers the last state. Asking again
 * for the state it is already in fires no trigger.
 */
using UnityEngine;

public class AnimatorOnOff : MonoBehaviour {

    /// <summary>
    /// Starts at DEFAULT, so the first Animate call fires its trigger whether it asks for on or
    /// off.
    /// </summary>
    protected AnimatorOnOffState currentState;

    public enum AnimatorOnOffState {
        DEFAULT = 0,
        ON = 1,
        OFF = 2
    }

    public Animator animator;

    public string onParameterName = "On";
    public string offParameterName = "Off";

    /// <summary>
    /// Uses the Animator on this GameObject when none was assigned in the inspector.
    /// </summary>
    void Awake() {
        if(this.animator == null) {
            this.animator = GetComponent<Animator>();
        }
    }

    /// <summary>
    /// Returns without doing anything when no Animator was found. Otherwise it only fires a trigger
    /// when the requested state differs from the last one.
    /// </summary>
    public void Animate(bool on) {

        if(this.animator == null) {
            return;
        }

        if(on) {
            if(this.currentState != AnimatorOnOffState.ON) {
                this.animator.SetTrigger(this.onParameterName);
                this.currentState = AnimatorOnOffState.ON;
            }
        } else {
            if(this.currentState != AnimatorOnOffState.OFF) {
                this.animator.SetTrigger(this.offParameterName);
                this.currentState = AnimatorOnOffState.OFF;
            }

        }

    }

    public void SetSpeed(float speed) {
        this.animator.speed = speed;
    }
}
