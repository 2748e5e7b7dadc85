/*
 * Draws a jagged line that grows from a start point to a target point over animationTime seconds.
 * Summon starts the Animating coroutine, which each frame moves the end point toward the target
 * and calls AnimateLine to re-jitter the interior points. The coroutine saves both endpoints in
 * fields, so the parameterless AnimateLine can redraw the last line.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class RainbowLine : MonoBehaviour
{
    public float angleNoise = 15;
    public float animationTime = 0.3f;

    private LineRenderer _lineRenderer;

    private float currentTimer;

    // last point
    private Vector3 startPos;
    private Vector3 targetPos;
    public bool isAnimating { get; private set; }
    public bool finishAnimating { get; private set; }
    /// <summary>
    /// Needs a LineRenderer on the same GameObject; every other method uses _lineRenderer.
    /// </summary>
    private void Awake()
    {
        _lineRenderer = GetComponent<LineRenderer>();

        isAnimating = false;
    }

    // Use this for initialization
    void Start()
    {
        _lineRenderer.sortingLayerName = "Explosion";
        _lineRenderer.sortingOrder = 2;

    }

    public void Summon(Vector3 startPos, Vector3 targetPos)
    {
        _lineRenderer.enabled = false;
        // A second call while a sweep is running starts no new coroutine.
        if (!isAnimating)
        {
            finishAnimating = false;
            isAnimating = true;

            _lineRenderer.SetPosition(0, startPos);
            _lineRenderer.SetPosition(_lineRenderer.positionCount - 1, startPos);

            StartCoroutine(Animating(startPos, targetPos));
        }
    }

    public void AnimateLine()
    {
        AnimateLine(targetPos);
    }

    public void AnimateLine(Vector3 currPos)
    {
        // Point i sits at fraction (i-1)/count along the line, plus one segment turned by a random
        // angle. With 5 points from the origin to (10,0,0), point 3 lands near (6,0,0).
        for (int i = 1; i < _lineRenderer.positionCount - 1; ++i)
        {
            float angleSetter = Random.Range(-angleNoise, angleNoise) * Mathf.Deg2Rad;

            float cos = Mathf.Cos(angleSetter);
            float sin = Mathf.Sin(angleSetter);

            Vector3 oldSplit = startPos + (currPos - startPos) * (i - 1) / (float)_lineRenderer.positionCount;

            Vector3 split = (currPos - startPos) / (float)_lineRenderer.positionCount;

            Vector3 newSplit = Vector3.zero;
            newSplit.x = split.x * cos - split.y * sin;
            // The rotation is in the XY plane, so the segment's z part is dropped.
            newSplit.y = split.x * sin + split.y * cos;

            _lineRenderer.SetPosition(i, oldSplit + newSplit);
        }
    }

    IEnumerator Animating(Vector3 startPos, Vector3 targetPos)
    {
        this.startPos = startPos;
        this.targetPos = targetPos;
        _lineRenderer.enabled = true;

        currentTimer = 0;

        Vector3 currPos = Vector3.zero;

        while (currentTimer <= 1)
        {
            // With animationTime 0.3 at 60 frames per second, the timer rises by about 0.056 per
            // frame, so the sweep takes about 18 frames.
            currentTimer += Time.deltaTime / animationTime;

            currPos = Vector3.Lerp(startPos, targetPos, currentTimer);

            AnimateLine(currPos);

            _lineRenderer.SetPosition(_lineRenderer.positionCount - 1, currPos);

            yield return null;
        }

        isAnimating = false;
        finishAnimating = true;
    }
}
