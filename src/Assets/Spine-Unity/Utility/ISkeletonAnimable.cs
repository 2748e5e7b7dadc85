/*
 * Small capability interfaces for Spine components, each exposing one piece so callers can depend
 * on just that: animation state, skeleton data asset, skeleton, or renderer. ISkeletonAnimation
 * raises three bone-update events, and each passes the animation itself to an UpdateBonesDelegate.
 */
using UnityEngine;

namespace Spine.Unity {
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);

	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}

	public interface IHasSkeletonDataAsset {
		SkeletonDataAsset SkeletonDataAsset { get; }
	}

	/// <summary>
	/// Unlike IHasSkeletonDataAsset, this also exposes the live Skeleton built from the asset.
	/// </summary>
	public interface ISkeletonComponent {
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}

	public interface IHasSkeletonComponent {
		ISkeletonComponent SkeletonComponent { get; }
	}

	public interface IHasSkeletonRenderer {
		SkeletonRenderer SkeletonRenderer { get; }
	}

	public interface ISkeletonAnimation {
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;

		Skeleton Skeleton { get; }
	}
}
