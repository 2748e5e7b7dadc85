/*
 * Fires an ExplosionForceSignal with a range and a world position, using no fixed direction and a
 * base power of 1.
 */
using Zenject;

public class ExplosionForce
{
	[Inject]
	private ExplosionForceSignal explosionForceSignal;
	
	public void ApplyForce(float range, UnityEngine.Vector2 forcePosition)
	{
		explosionForceSignal.Fire(new ExplosionForceData(range, forcePosition));
	}
}
