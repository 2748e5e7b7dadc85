/*
 * Chains Spine UI animations: when a listed intro animation finishes on the SkeletonGraphic, its
 * paired loop animation starts and repeats. Awake caches the component before Start subscribes to
 * completion events, and OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Pairs one intro animation with the loop animation that replaces it once the intro completes.
/// </summary>
[Serializable]
public class SpineAnimationIntroLoopData {
    [SpineAnimation]
    public String introAnimationName;
    [SpineAnimation]
    public String loopAnimationName;
}

[RequireComponent(typeof(SkeletonGraphic))]
public class SpineAnimationUIIntroToLoop : MonoBehaviour {

    private SkeletonGraphic _skeletonGraphic;

    public List<SpineAnimationIntroLoopData> animationIntroLoopData;

    void Awake() {
        _skeletonGraphic = GetComponent<SkeletonGraphic>();
    }

    // Use this for initialization
    void Start() {
        _skeletonGraphic.AnimationState.Complete += SkeletonGraphic_AnimationState_Complete;
    }

    void OnDestroy() {
        _skeletonGraphic.AnimationState.Complete -= SkeletonGraphic_AnimationState_Complete;
    }

    /// <summary>
    /// Uses the first entry whose intro name equals the name of the animation that completed. A
    /// completed animation that matches no intro name changes nothing.
    /// </summary>
    void SkeletonGraphic_AnimationState_Complete(TrackEntry trackEntry) {

        var introIndex = animationIntroLoopData.FindIndex(x => x.introAnimationName.Equals(trackEntry.animation.name));
        if(introIndex != -1) {
            // Always sets the loop on track 0 with looping on, whatever track the intro played on.
            _skeletonGraphic.AnimationState.SetAnimation(0, animationIntroLoopData[introIndex].loopAnimationName, true);
        }
    }
}
