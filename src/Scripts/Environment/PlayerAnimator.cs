/*
 * Keeps two Animators, one for front-facing and one for back-facing art, and keeps only the one
 * matching the current direction active, setting x to -1 for East and South. The walking flag is
 * stored here and pushed into whichever Animator is active, including right after a switch, so the
 * new one starts in the same state.
 */
using UnityEngine;
using Vellaro.Extension;

namespace Fentaza.Dreamscapes.Environment {
	/* Responsible for setting animation direction of the player */
	public class PlayerAnimator : MonoBehaviour {
		private const string KeyAnimatorIsWalking = "IsWalking";

		[SerializeField] private Animator animatorFront;
		[SerializeField] private Animator animatorBack;

		private Animator animator;
		private bool isWalking;

		public Animator Animator {
			get {
				// Until SetAnimator runs, this falls back to the first Animator that
				// GetComponentInChildren finds, which by default skips inactive objects.
				if (animator == null) {
					animator = GetComponentInChildren<Animator> ();
				}

				return animator;
			}

			private set {
				animator = value;
			}
		}

		public bool IsWalking {
			get {
				return isWalking;
			}

			set {
				Animator.SetBool (KeyAnimatorIsWalking, value);
				isWalking = value;
			}
		}

		public void SetAnimationDirection (Direction direction) {
			switch (direction) {
				case Direction.East:
					SetAnimator (animatorBack);
					// Unlike the Spine animators, this sets x to exactly -1 or 1, discarding any
					// other x scale magnitude.
					transform.localScale = transform.localScale.WithX (-1f);
					break;
				case Direction.South:
					SetAnimator (animatorFront);
					transform.localScale = transform.localScale.WithX (-1f);
					break;
				case Direction.West:
					SetAnimator (animatorFront);
					transform.localScale = transform.localScale.WithX (1f);
					break;
				case Direction.North:
					SetAnimator (animatorBack);
					transform.localScale = transform.localScale.WithX (1f);
					break;
			}
		}

		private void SetAnimator (Animator anim) {
			// Returning early avoids deactivating and reactivating the same object.
			if (Animator == anim) {
				return;
			}

			// The previous Animator's object is hidden before the swap, so only one view stays
			// active.
			Animator.gameObject.SetActive (false);
			Animator = anim;
			Animator.gameObject.SetActive (true);

			// The newly activated Animator gets the stored walking flag, since it did not receive
			// earlier IsWalking updates.
			Animator.SetBool (KeyAnimatorIsWalking, isWalking);
		}
	}
}
