/*
 * Points a sibling FollowTarget2D at a transform. By default this is the transform injected under
 * the id FairyTarget, which Start assigns once.
 */
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes.Environment {
	public class FairyMovement : MonoBehaviour {
		private FollowTarget2D followTarget;

		[Inject (Id = "FairyTarget")]
		private Transform fairyTarget;

		public void AssignTarget () {
			AssignTarget (fairyTarget);
		}

		public void AssignTarget (Transform trans) {
			followTarget.Target = trans;
		}

		/// <summary>
		/// Cached in Awake, so it is available when Start assigns the default target.
		/// </summary>
		private void Awake () {
			followTarget = GetComponent<FollowTarget2D> ();
		}

		private void Start () {
			AssignTarget ();
		}
	}
}
