/*
 * Plays a brief scale pulse on a target transform: a coroutine sets a uniform scale that rises
 * from 1 to 1.2 and falls back over the duration, then resets it to exactly 1.
 */
using System.Collections;
using UnityEngine;

public class DecorationTweener : MonoBehaviour
{
    [SerializeField] private Transform target;

    [SerializeField] private float animationDuration = 0.2f;

    private void Awake()
    {
        if (target == null)
        {
            target = transform;
        }
    }

    public void TweenScale()
    {
        StartCoroutine(Co_AnimateScale(animationDuration));
    }

    public void TweenScale(float duration)
    {
        StartCoroutine(Co_AnimateScale(duration));
    }

    private IEnumerator Co_AnimateScale(float duration)
    {
        var timeAtStart = Time.time;

        while (Time.time < timeAtStart + duration)
        {
            var progress = (Time.time - timeAtStart) / duration;
            // Sine of progress × π peaks at progress 0.5; e.g. 0.1 s into a 0.2 s tween, the scale
            // is 1.2.
            var scaleFactor = 1.0f + Mathf.Sin(progress * Mathf.PI) * 0.2f;

            target.localScale = Vector3.one * scaleFactor;

            yield return null;
        }

        target.localScale = Vector3.one;
    }
}
