/*
 * Gives a tile a brief push when an explosion-force signal arrives. While the object is enabled,
 * each signal whose position lies within range of the tile's column and row starts a coroutine.
 * The coroutine waits in proportion to the distance, eases the object out along the push
 * direction, and then eases it back to its rest position. A new push cancels the one in progress
 * and starts from wherever the object currently is.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class ExplosionForceRigidBody : MonoBehaviour
{
	[Inject]
	private MatchThreeSetting matchThreeSetting;

	/// <summary>
	/// The signal may not be bound, so every use of it is null-checked.
	/// </summary>
	[InjectOptional]
	private ExplosionForceSignal explosionForceSignal;

    private Tile tile;

    private Coroutine coroutineApplyForce;

    private Vector2 originalPosition;

	/// <summary>
	/// Moves the object back to local zero and records that as the rest position, so the rest
	/// position is always the parent's origin.
	/// </summary>
	public void Init()
	{
        transform.localPosition = Vector2.zero;
        originalPosition = (Vector2)transform.localPosition;
	}

    void Awake()
    {
        tile = GetComponentInParent<Tile>();

        Init();
    }

	void OnEnable()
    {
		if(explosionForceSignal != null)
		{
        	explosionForceSignal.Listen(ApplyForce);
		}
    }
    void OnDisable()
    {
		if(explosionForceSignal != null)
		{
        	explosionForceSignal.Unlisten(ApplyForce);
		}
    }

	private void ApplyForce(ExplosionForceData explosionForceData)
    {
        if(tile != null)
        {
            Vector2 tileCoordinate = new Vector2(tile.column, tile.row);
			// Distance is measured in grid units between the force position and the tile's column
			// and row.
			float distance = System.Math.Abs(Vector2.Distance(explosionForceData.forcePosition, tileCoordinate));

			if(distance <= explosionForceData.range)
            {
                // Power falls linearly from 2 at the centre to 1 at the edge. For example, range 2
                // at distance 1 gives (2-1)/2+1 = 1.5, which is then multiplied by basePower.
                float power = (((explosionForceData.range - distance) / explosionForceData.range) + 1);

                power *= explosionForceData.basePower;

                Vector2 direction = Vector2.zero;
                
                if(explosionForceData.UseDirection)
                {
                    direction = explosionForceData.direction;
                }
                else
                {
                    direction = (tileCoordinate - explosionForceData.forcePosition).normalized;
                    // y is negated, so with the force at (2,2) a tile at (2,3) moves along (0,-1)
                    // in local space.
                    direction.y = direction.y * -1;
                }

				// The distance is passed as the coroutine's range argument, where it sets how long
				// the push waits before moving.
				StartApplyForceCoroutine(distance, power, direction);
			}
        }
    }

    private void StartApplyForceCoroutine(float range, float power, Vector2 direction)
    {
        // Stopping first ensures only one push animation runs per object at a time.
        StopApplyForceCoroutine();
        coroutineApplyForce = StartCoroutine(Coroutine_ApplyForcePosition(range, power, direction));
    }

    private void StopApplyForceCoroutine()
    {
        if(coroutineApplyForce != null)
        {
            StopCoroutine(coroutineApplyForce);
        }

        coroutineApplyForce = null;
    }

    private IEnumerator Coroutine_ApplyForcePosition(float range, float power, Vector2 direction)
    {
        WaitForSeconds waitForceDelay = new WaitForSeconds(matchThreeSetting.forceExplosionAnimationDelay);

		// Waits one delay for each whole step past 1. Distance 2.5 gives two waits, and any
		// distance of 1 or less gives none, so nearer tiles move first.
		for(int i = 1; i < range; i++)
		{
			yield return waitForceDelay;
		}


		float currTime = 0;
		float animateTime = 0;
		// Starting from the current position lets an interrupted push continue without a jump.
		Vector2 currPosition = transform.localPosition;
        Vector2 targetPosition = originalPosition + (power * direction);

        // The rest position is zero, so clamping the target also caps how far the push can move
        // the tile.
        targetPosition = Vector2.ClampMagnitude(targetPosition, matchThreeSetting.maxExplosionForceMagnitude);

		while(currTime < 1)
		{
			currTime += Time.deltaTime / matchThreeSetting.forceExplosionAnimationDuration;
			// The sine curve eases out, moving quickly at first and slowing as it nears the
			// target.
			animateTime =  Mathf.Sin(currTime * Mathf.PI * 0.5f);

			if(currTime > 1)
			{
				currTime = 1;
			}

			transform.localPosition = Vector2.Lerp(currPosition, targetPosition, animateTime);
			yield return null;
		}

		currTime = 0;
		while(currTime < 1)
		{
			currTime += Time.deltaTime / matchThreeSetting.forceExplosionAnimationDuration;
			// The squared curve eases in, so the return starts slowly and then speeds up.
			animateTime = currTime * currTime;

			if(currTime > 1)
			{
				currTime = 1;
			}

			transform.localPosition = Vector2.Lerp(targetPosition, originalPosition, animateTime);
			yield return null;
		}

		// Clearing the handle tells the next push that no animation is running.
		coroutineApplyForce = null;
    }
}
