/*
 * Moves a bonus coin from its spawn point to a collect point along a randomly bent arc, then
 * reports the arrival to its BonusCoinCollectSpawner. The spawner pays out coinValue and despawns
 * the coin. Init must run before StartCollectAnimation, because the coroutine reads spawner and
 * collectPoint.
 */
using System.Collections;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;

public class BonusCoinCollectParticle : MonoBehaviour
{

    Transform collectPoint;
    Coroutine coroutineAnimationCollected = null;
    BonusCoinCollectSpawner spawner;
    Animator animator;

    public int coinValue;
    //follow settings for coin collect start
    public float collectDuration = 1.0f;
    public float yParabolicOffset = 1.0f;
    //follow settings for coin collect end

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void Init(BonusCoinCollectSpawner spawner, Transform collectPoint, int coinValue)
    {
        this.spawner = spawner;
        this.collectPoint = collectPoint;
        this.coinValue = coinValue;

        // A random speed between 1 and 4 and a random start phase keep coins that spawn together
        // out of step.
        animator.speed = UnityEngine.Random.Range(1f, 4f);
        animator.Play("Idle", 0, UnityEngine.Random.Range(0f, 1f));
    }

    public void StartCollectAnimation()
    {
        // Restarting during a flight reports the coin as collected first, so the spawner pays out
        // and despawns it, and then a new flight starts from the current position.
        if (coroutineAnimationCollected != null)
        {
            spawner.OnCoinCollected(this);
            StopCoroutine(coroutineAnimationCollected);
            coroutineAnimationCollected = null;
        }
        coroutineAnimationCollected = StartCoroutine(Coroutine_CollectedAnimation());
    }

    IEnumerator Coroutine_CollectedAnimation()
    {
        float timer = 0;
        Vector3 origin = transform.position;

        // The offset can be negative, so the arc may bend downward; with the default of 1, it
        // falls anywhere in [-1, 1].
        float parabolicOffset = Random.Range(-yParabolicOffset, yParabolicOffset);

        while (Mathf.Abs(Vector3.Distance(collectPoint.position, transform.position)) >= 0.1f)
        {
            timer += Time.deltaTime / collectDuration;

            if (timer > 1f)
                timer = 1f;

            float h = Mathf.Sin(Mathf.PI * timer) * parabolicOffset;

            transform.position = Vector3.Lerp(origin, collectPoint.position, timer) + Vector3.up * h;
            yield return null;
        }

        transform.position = collectPoint.position;

        spawner.OnCoinCollected(this);
        coroutineAnimationCollected = null;
    }
}
