/*
 * Moves a character along a pathfinding route when a tile is tapped. A tap or a MoveTo call kills
 * any running tween and requests a path from the Seeker. The agent then chains one speed-based
 * DOTween per waypoint, each tween starting the next from its completion callback. Animator
 * walking and facing are updated as legs start and end.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using Assets.UltimateIsometricToolkit.Scripts.Utils;
using Vellaro.Utilities;
using Pathfinding;

namespace Fentaza.Dreamscapes.Environment {

	[RequireComponent (typeof (Seeker))]
	[RequireComponent (typeof (IsoTransform))]
	public class WaypointAgent : MonoBehaviour {
		[SerializeField] private TapPlayerController tapPlayerController;
		private SimpleAgentDirection simpleAgentDirection;
		[SerializeField] private CharacterAnimatorFourDirection characterAnimator;
		[SerializeField] private Transform fairyPivot;

		[SerializeField] private float speed = 2.5f;

		private IsoTransform isoTransform;
		private Seeker seeker;
		/// <summary>
		/// Holds only the current leg's tween and is replaced on every waypoint; killing it stops
		/// the whole chain, because later legs are created only from its completion callback.
		/// </summary>
		private Tweener moveTweener;

		public float Speed {
			get {
				return speed;
			}
			set {
				speed = value;
			}
		}

		public Seeker Seeker {
			get {
				if (seeker == null) {
					seeker = GetComponent<Seeker> ();
				}

				return seeker;
			}
		}

		public void MoveTo (Transform target, Action<Path> onPathComplete = null) {
			MoveTo (target.transform.position, onPathComplete);
		}

		/// <summary>
		/// Walking starts before the path exists, since StartPath answers through a callback; the
		/// caller's callback runs first, then OnPathComplete starts the tweens or clears walking on
		/// error.
		/// </summary>
		public void MoveTo (Vector3 targetPos, Action<Path> onPathComplete = null) {
			if (moveTweener != null) {
				moveTweener.Kill ();
			}

			SetFairyPivot (targetPos);

			Debug.Log ("Target pos: " + targetPos);
			Seeker.StartPath (transform.position, targetPos, delegate(Path p) {
				if (onPathComplete != null) {
					onPathComplete (p);
				}
				OnPathComplete (p);
			});

			characterAnimator.IsWalking = true;
		}

		private void Awake () {
			simpleAgentDirection = new SimpleAgentDirection ();
			isoTransform = GetComponent<IsoTransform> ();
			seeker = GetComponent<Seeker> ();

			if (tapPlayerController == null) {
				tapPlayerController = GetComponentInChildren<TapPlayerController> ();
			}

			if (characterAnimator == null) {
				characterAnimator = GetComponentInChildren<CharacterAnimatorFourDirection> ();
			}
		}

		private void OnEnable () {
			tapPlayerController.OnIsoTransformClicked += OnTileClicked;
		}

		private void OnDisable () {
			tapPlayerController.OnIsoTransformClicked -= OnTileClicked;
		}

		private void Update () {
			// Tweens move the Unity transform, so the isometric position is rebuilt from it every
			// frame to keep the two in step.
			isoTransform.Position = Isometric.UnityToIsoSpace (transform.position);
		}

		private void SetFairyPivot (Vector3 targetPosition) {
			// A zero-length scale tween flips at once: targets right of or level with the agent
			// give X scale -1, targets to the left give +1.
			if (targetPosition.x >= transform.position.x) {
				fairyPivot.DOScaleX (-1f, 0f).Play ();
			} else {
				fairyPivot.DOScaleX (+1f, 0f).Play ();
			}
		}

		private void OnTileClicked (IsoTransform target) {
			MoveTo (target.transform);
		}

		private void OnPathComplete (Path p) {
			if (p.error) {
				Debug.Log (p.error);
				characterAnimator.IsWalking = false;
				return;
			}

			var count = p.vectorPath.Count;
			AddMoveTweener (p, 0, count);
		}

		private void AddMoveTweener (Path p, int waypointIndex, int count) {
			Vector3 waypoint = p.vectorPath[waypointIndex];
			Vector3 targetPosition = Isometric.UnityToIsoSpace (waypoint);

			// Speed-based, so speed is units per second: a 5-unit leg at 2.5 takes 2 seconds.
			moveTweener = transform.DOMove (waypoint, speed)
				.SetSpeedBased (true)
				.SetEase (Ease.Linear);

			// With count 3, legs for indices 0, 1 and 2 chain, and only the last ends in
			// OnTargetReached.
			if (waypointIndex < count - 1) {
				moveTweener.OnComplete (() => AddMoveTweener (p, waypointIndex += 1, count));
			} else {
				moveTweener.OnComplete (OnTargetReached);
			}

			// Facing compares the current isometric x/z with the waypoint's, read before this
			// leg's tween moves anything.
			Vector2 from = new Vector2 (isoTransform.Position.x, isoTransform.Position.z);
			Vector2 to = new Vector2 (targetPosition.x, targetPosition.z);

			characterAnimator.SetAnimationDirection (simpleAgentDirection.GetFourWayDirection (from, to));

			moveTweener.Play ();
		}

		private void OnTargetReached () {
			characterAnimator.IsWalking = false;
			characterAnimator.SetAnimationDirection (simpleAgentDirection.Direction);

			Debug.Log ("TARGET REACHED");
		}
	}
}
