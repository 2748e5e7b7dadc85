/*
 * Extends the AILerp mover so a caller can set a target, choose whether to start moving, and be
 * called back on arrival. Searching and moving stop when the target is reached.
 */
using UnityEngine;
using Pathfinding;
using System;

namespace Fentaza.Dreamscapes.Environment.Pathfinding {
	public class CustomAILerp : AILerp {
		private Action onFinishedCallback;

		public override void OnTargetReached () {
			Debug.Log ("Target Reached");
			canSearch = false;
			canMove = false;

			if (onFinishedCallback != null) {
				onFinishedCallback ();
			}
		}

		/// <summary>
		/// Each call replaces any earlier callback; passing null means no notification.
		/// </summary>
		public void SetTarget (Transform t, bool move = true, Action onFinished = null) {
			target = t;
			canSearch = move;
			canMove = move;

			this.onFinishedCallback = onFinished;
		}
	}
}
