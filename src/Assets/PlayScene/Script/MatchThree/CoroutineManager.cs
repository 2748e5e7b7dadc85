/*
 * MonoBehaviour that hosts coroutines for other classes and runs an action after a delay, or at
 * once when the delay is not positive.
 */
using UnityEngine;
using System.Collections;
using System;

public class CoroutineManager : MonoBehaviour
{
	public void StartDelayCoroutine(Action action, float delay)
	{
		if (delay > 0)
		{
			StartCoroutine(DelayedCoroutine(action, delay));
		}
		else
		{
			action.SafeInvokeCallback();
		}
	}

	private IEnumerator DelayedCoroutine(Action action, float delay)
	{
		yield return new WaitForSeconds(delay);
		action.SafeInvokeCallback();
	}
}
