/*
 * Maps the four compass directions onto only two clips, front and back, using mirroring to cover
 * the other two: East is the flipped back clip and South is the flipped front clip.
 */
using UnityEngine;
using Spine.Unity;
using Vellaro.Extension;
using AdvancedInspector;

namespace Fentaza.Dreamscapes.Environment {
	/* Responsible for setting animation direction of the character */
	public class CharacterAnimatorFourDirection : CharacterAnimator {

		public override void SetAnimationDirection (Direction direction) {
			// For example, idling toward South gives "idle_front" with x negated, while idling
			// toward West gives the same clip unflipped.
			string animation = IsWalking ? "walk_" : "idle_";

			switch (direction) {
				case Direction.East:
					animation += "back";
                    transform.localScale = baseLocalScale.WithX(-1f * baseLocalScale.x);
					break;
				case Direction.South:
					animation += "front";
                    transform.localScale = baseLocalScale.WithX(-1f * baseLocalScale.x);
					break;
				case Direction.West:
					animation += "front";
					transform.localScale = baseLocalScale;
					break;
				case Direction.North:
					animation += "back";
					transform.localScale = baseLocalScale;
					break;
			}

			SkeletonAnimation.AnimationName = animation;
		}
	}
}
