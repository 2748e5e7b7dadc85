/*
 * Each LateUpdate eases the object toward a point Distance behind and Height above its target, in
 * the target's local space.
 */
using UnityEngine;
using AdvancedInspector;

namespace Fentaza.Dreamscapes.Environment {
	public class FollowTarget2D : MonoBehaviour {
		public Transform Target;
		public float Height; // 0 is fine
		public float Distance = 3f;
		public float Speed = 5f;
		public bool RotateTowardsTarget;

		[Inspect("IsRotateTowardsTarget")]
		public bool RotateOnly;

		private void LateUpdate () {

			if (Target == null){
				return;
			}

			Vector3 targetPosition = Target.TransformPoint (0, Height, -Distance);
			if (!(RotateTowardsTarget && RotateOnly)) {
				// Each frame covers Speed × deltaTime of the gap, e.g. 5 × 0.02 s = 10%.
				transform.position = Vector3.Lerp (transform.position, targetPosition, Time.deltaTime * Speed);
			}

		}

		private bool IsRotateTowardsTarget () {
			return RotateTowardsTarget;
		}
	}
}
