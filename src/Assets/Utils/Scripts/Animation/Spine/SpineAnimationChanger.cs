/*
 * Animator state behaviour that, on entering its state, starts a Spine animation on the
 * SkeletonAnimation found on the Animator's object, replacing what runs on the chosen track and
 * applying the set speed.
 */
using UnityEngine;
using Spine.Unity;

public class SpineAnimationChanger : StateMachineBehaviour {

	// ================================ DEPENDENT ON OTHER MONOBEHAVIOUR ========================================//
	// ===========================================================================================================//

	// =============================================================== VARIABLE ==================================//
	public int trackIndex = 0;
	public bool loop = false;

	public string animationName = "Idle";

	/// <summary>
	/// Whole-number speed written to the track's timeScale; 0 freezes the track, 2 doubles its
	/// speed.
	/// </summary>
	public int animationSpeed = 1;
	// ===========================================================================================================//

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		SkeletonAnimation animationState = animator.GetComponent<SkeletonAnimation>();
		Spine.TrackEntry animation = animationState.state.SetAnimation(trackIndex, animationName, loop);
		animation.timeScale = animationSpeed;
	}
}
