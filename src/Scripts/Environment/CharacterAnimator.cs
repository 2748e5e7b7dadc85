/*
 * Base class for Spine character animators. It records the object's starting local scale and
 * caches the SkeletonAnimation, so subclasses can map a Direction to an animation name and a
 * mirrored or unmirrored scale.
 */
using UnityEngine;
using Spine.Unity;
using Vellaro.Extension;
using AdvancedInspector;

namespace Fentaza.Dreamscapes.Environment {

	[RequireComponent (typeof (SkeletonAnimation))]
	public class CharacterAnimator : MonoBehaviour {
		[Inspect, ReadOnly] public bool IsWalking { get; set; }

		/// <summary>
		/// Captured in Awake, before any subclass flips it, so it holds the unflipped scale that
		/// mirroring negates.
		/// </summary>
		protected Vector3 baseLocalScale;
		protected SkeletonAnimation skeletonAnimation;

		public SkeletonAnimation SkeletonAnimation {
			get {
				// Fetches lazily in case this is read before Awake has run.
				if (skeletonAnimation == null) {
					skeletonAnimation = GetComponent<SkeletonAnimation> ();
				}

				return skeletonAnimation;
			}
		}

		public virtual void SetAnimationDirection (Direction direction) { }

		protected virtual void Awake () {
			baseLocalScale = transform.localScale;
			skeletonAnimation = GetComponent<SkeletonAnimation> ();
		}
	}
}
