/*
 * Picks a Spine animation for one of eight compass directions by joining a walk_ or idle_ prefix
 * with a facing suffix. The east-facing cases are mirrored by negating the stored x scale.
 */
using UnityEngine;
using Spine.Unity;
using Vellaro.Extension;
using AdvancedInspector;

namespace Fentaza.Dreamscapes.Environment {
	/* Responsible for setting animation direction of the WaterSpirit */
	public class CharacterAnimatorEightDirection : CharacterAnimator {

		public override void SetAnimationDirection (Direction direction) {
			// For example, walking toward NorthEast gives "walk_diagonal_back" with the x scale
			// negated.
			string animation = IsWalking ? "walk_" : "idle_";

			// A value outside the eight cases leaves only the prefix, such as "idle_", as the
			// animation name, and the scale stays as it was.
			switch (direction) {
				case Direction.East:
					animation += "side";
					// East reuses the West side clip with x mirrored; SouthEast and NorthEast
					// mirror their west-side counterparts the same way.
					transform.localScale = baseLocalScale.WithX (-1f * baseLocalScale.x);
					break;
				case Direction.South:
					animation += "front";
					transform.localScale = baseLocalScale;
					break;
				case Direction.West:
					animation += "side";
					transform.localScale = baseLocalScale;
					break;
				case Direction.North:
					animation += "back";
					transform.localScale = baseLocalScale;
					break;
				case Direction.SouthWest:
					animation += "diagonal_front";
					transform.localScale = baseLocalScale;
					break;
				case Direction.SouthEast:
					animation += "diagonal_front";
					transform.localScale = baseLocalScale.WithX (-1f * baseLocalScale.x);
					break;
				case Direction.NorthWest:
					animation += "diagonal_back";
					transform.localScale = baseLocalScale;
					break;
				case Direction.NorthEast:
					animation += "diagonal_back";
					transform.localScale = baseLocalScale.WithX (-1f * baseLocalScale.x);
					break;
			}

			SkeletonAnimation.AnimationName = animation;
		}
	}
}
