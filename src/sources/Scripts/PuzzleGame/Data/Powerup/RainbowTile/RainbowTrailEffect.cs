/*
 * Moves the object in an arc from a start point to a target point over animationTime seconds, so
 * its TrailRenderer draws a curved streak. The isAnimating and finishAnimating flags let callers
 * poll the run's progress.
 */
using UnityEngine;
using System.Collections;

public class RainbowTrailEffect : MonoBehaviour
{
    public TrailRenderer _trailRenderer;
    public float parabolicOffset = 1;
    public float animationTime = 1;

    private float currentTimer;

    // Use this for initialization
    void Start()
    {
        // The sorting layer and order are fixed in code here rather than taken from fields.
        _trailRenderer.sortingLayerName = "Explosion";
        _trailRenderer.sortingOrder = 2;

    }

    public bool isAnimating { get; private set; }
    public bool finishAnimating { get; private set; }

    public bool hasChanged = false;

    private void Awake()
    {
        isAnimating = false;
    }

    public void Summon(Vector3 startPos, Vector3 targetPos)
    {
        // A call made while a run is already in progress is ignored, not queued.
        if (!isAnimating)
        {
            finishAnimating = false;
            isAnimating = true;

            StartCoroutine(Animating(startPos, targetPos));
        }
    }

    IEnumerator Animating(Vector3 startPos, Vector3 targetPos)
    {
        currentTimer = 0;

        Vector3 currPos = Vector3.zero;

        // The cross product with Vector3.back gives a sideways direction in the XY plane. For a
        // path heading along (1,0,0) it yields (0,1,0), so the arc bows upward.
        Vector3 perpendicularDirection = Vector3.Cross((targetPos - startPos).normalized, Vector3.back);
        perpendicularDirection.z = 0;
        currPos = Vector3.Lerp(startPos, targetPos, currentTimer);
        transform.position = currPos;

        // The trail is cleared after the object moves to the start point, so no line is drawn from
        // its previous position.
        _trailRenderer.Clear();

        _trailRenderer.enabled = true;

        while (currentTimer <= 1)
        {
            // For example, with animationTime 2 the timer rises by about 0.5 per second, so a run
            // lasts about two seconds.
            currentTimer += Time.deltaTime / animationTime;

            // sin(PI*t) is 0 at both ends and 1 at t = 0.5, so the arc's peak offset equals
            // parabolicOffset halfway along.
            float height = Mathf.Sin(Mathf.PI * currentTimer) * parabolicOffset;

            currPos = Vector3.Lerp(startPos, targetPos, currentTimer) + (perpendicularDirection * height);

            transform.position = currPos;

            yield return null;
        }

        currPos = Vector3.Lerp(startPos, targetPos, 1);

        // finishAnimating stays true until the next Summon resets it.
        isAnimating = false;
        finishAnimating = true;
    }
}
