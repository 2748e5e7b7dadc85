/*
 * From Start, moves this object from an origin to a target set through SetPositions, eased by
 * animationCurve over animationTime seconds per pass. Passes repeat loopCount extra times, or
 * forever when loopCount is negative. Positions stay at the zero vector until SetPositions is
 * called.
 */
using System.Collections;
using UnityEngine;

public class AnimateMoveToPoint : MonoBehaviour
{
    private Vector3 originPosition;
    private Vector3 targetPosition;


    public int loopCount;
    public AnimationCurve animationCurve;
    public float animationTime = 1;
    private const float maxTimer = 1.0f;


    private void Start()
    {
        StartCoroutine(CoroutineMoving());
    }

    public void SetPositions (Vector3 origin, Vector3 target, Vector3 originOffset, Vector3 targetOffset) {
        originPosition = origin + originOffset;
        targetPosition = target + targetOffset;
    }

    private IEnumerator CoroutineMoving()
    {
        float timer = 0;
        float animationValue = 0;
        int currLoop = 0;
        while (true)
        {
            if (timer >= maxTimer)
            {
                timer = 0;

                // Example: with loopCount 2, the loop breaks when currLoop reaches 3, that is
                // after three passes; loopCount 0 gives a single pass.
                if (loopCount >= 0)
                {
                    currLoop++;
                    if (currLoop > loopCount)
                        break;
                }
            }

            // Dividing by animationTime normalises progress to 0..1, so with animationTime 2 a
            // pass takes about two seconds.
            timer += Time.deltaTime / animationTime;

            if (timer > maxTimer)
                timer = maxTimer;

            animationValue = animationCurve.Evaluate(timer);

            // Curve values above 1 are capped, so an overshooting curve never carries the object
            // past the target.
            if (animationValue > 1)
                animationValue = 1;

            transform.position = Vector3.Lerp (originPosition, targetPosition, animationValue);

            yield return null;
        }
    }
}
