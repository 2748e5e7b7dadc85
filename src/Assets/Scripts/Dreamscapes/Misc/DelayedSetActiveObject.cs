/*
 * Hides a target object on Start, then a coroutine reactivates it after either the end of the
 * frame or a set number of seconds.
 */
using System.Collections;
using AdvancedInspector;
using UnityEngine;

public class DelayedSetActiveGameObject : MonoBehaviour
{
    [SerializeField]
    private GameObject target;
    
    [SerializeField]
    [Inspect("IsTimeBased")]
    private float delayTime = 1.0f;

    [SerializeField]
    private bool frameBased = true;

    void Start()
    {
        if (target != null) {
            target.SetActive(false);
        }
        StartCoroutine(EnablingGameObject());
    }

    private IEnumerator EnablingGameObject () {
        if (target == null) {
            // With no target assigned, this component's own object is the one activated.
            target = gameObject;
        }

        if (IsFrameBased ()) {
            yield return new WaitForEndOfFrame ();
        } else {
            yield return new WaitForSeconds (delayTime);
        }

        target.SetActive (true);
    }

    private bool IsFrameBased () {
        return frameBased;
    }

    private bool IsTimeBased () {
        return !frameBased;
    }
}
