// Stand-in for the Spine runtime's Unity side (Spine.Unity): data assets of animation names and durations; components that run their AnimationState.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    /// <summary>
    /// Skeleton data here is built from the asset's lists of animation names, durations and skins,
    /// where spine-unity reads an exported skeleton file and atlas. Nothing is drawn or posed: only
    /// the animation state's tracks and times move.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : PropertyAttribute { }

    public class MeshGenerator { }

    [Serializable]
    public class AnimationEntry
    {
        public string name;
        public float duration = 1f;
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        public List<AnimationEntry> animations = new List<AnimationEntry>();
        public List<string> skins = new List<string>();
        SkeletonData data;

        /// <summary>
        /// The quiet flag is ignored, since building from the lists cannot fail; in spine-unity it
        /// keeps load errors out of the log. The data is built on the first call and kept, so
        /// entries added to the lists afterwards are not seen.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (data != null) return data;
            data = new SkeletonData { Name = name };
            foreach (var a in animations) data.Animations.Add(new Animation(a.name, a.duration));
            foreach (var s in skins) data.Skins.Add(new Skin(s));
            return data;
        }
    }

    // What SkeletonAnimation and SkeletonGraphic share: the skeleton and animation state built from the data asset.
    class SkeletonInstance
    {
        public Skeleton skeleton;
        public AnimationState state;

        public void Initialize(SkeletonDataAsset asset, string skinName, string startingAnimation, bool loop)
        {
            var data = asset != null ? asset.GetSkeletonData(false) : new SkeletonData();
            skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(skinName)) skeleton.SetSkin(skinName);
            state = new AnimationState(data);
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, loop);
        }
    }

    public class SkeletonRenderer : MonoBehaviour, ISkeletonComponent
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        internal SkeletonInstance instance;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public Skeleton Skeleton { get { if (instance == null) Initialize(false); return instance.skeleton; } }

        public virtual void Initialize(bool overwrite)
        {
            if (instance != null && !overwrite) return;
            instance = new SkeletonInstance();
            instance.Initialize(skeletonDataAsset, initialSkinName, null, false);
        }

        protected virtual void Awake() => Initialize(false);
    }

    public class SkeletonAnimation : SkeletonRenderer, IAnimationStateComponent
    {
        [SerializeField] string _animationName;
        public bool loop;
        public float timeScale = 1f;

        public AnimationState AnimationState { get { if (instance == null) Initialize(false); return instance.state; } }
        public AnimationState state => AnimationState;

        public string AnimationName
        {
            get => AnimationState.GetCurrent(0)?.animation.name;
            set
            {
                _animationName = value;
                var current = AnimationState.GetCurrent(0);
                if (current != null && current.animation.name == value && current.loop == loop) return;
                if (string.IsNullOrEmpty(value)) AnimationState.ClearTrack(0);
                else AnimationState.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (instance != null && !overwrite) return;
            instance = new SkeletonInstance();
            instance.Initialize(skeletonDataAsset, initialSkinName, _animationName, loop);
        }

        /// <summary>
        /// Only the state's times advance; spine-unity also applies the state to the skeleton's
        /// bones here.
        /// </summary>
        void Update() => AnimationState.Update(Time.deltaTime * timeScale);
        public override string DescribeForDump() => isActiveAndEnabled ? "Spine " + (AnimationName ?? "none") : null;
    }

    public class SkeletonGraphic : MaskableGraphic, ISkeletonComponent, IAnimationStateComponent
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        SkeletonInstance instance;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public Skeleton Skeleton { get { if (instance == null) Initialize(false); return instance.skeleton; } }
        public AnimationState AnimationState { get { if (instance == null) Initialize(false); return instance.state; } }

        public void Initialize(bool overwrite)
        {
            if (instance != null && !overwrite) return;
            instance = new SkeletonInstance();
            instance.Initialize(skeletonDataAsset, initialSkinName, startingAnimation, startingLoop);
        }

        protected override void Awake() { base.Awake(); Initialize(false); }
        void Update() => AnimationState.Update(Time.deltaTime * timeScale);
        public override string DescribeForDump() => Shown("Spine " + (AnimationState.GetCurrent(0)?.animation.name ?? "none"));
    }
}
