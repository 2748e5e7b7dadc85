// Stand-in for Slate (cutscene sequencer): cutscenes of groups, tracks and clips that play for their length, start their sub-cutscenes on time and then finish.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Slate
{
    /// <summary>
    /// Slate's cutscene also has wrap modes, a playback speed and stop modes; this one plays once
    /// at the game's delta time, clamps its time to its length and stops there. It calls a clip's
    /// Enter when the time reaches the clip's start, and Exit on every clip, started or not, only
    /// when the whole cutscene stops. Nothing is sampled or animated.
    /// </summary>
    public interface IDirectable { }

    public class Cutscene : MonoBehaviour, IDirectable
    {
        public static event Action<Cutscene> OnCutsceneStarted;
        public static event Action<Cutscene> OnCutsceneStopped;

        public float length = 5f;
        public List<CutsceneGroup> groups = new List<CutsceneGroup>();
        public float currentTime { get; private set; }
        public bool isActive { get; private set; }
        Action onFinish;

        public DirectorGroup directorGroup => groups.OfType<DirectorGroup>().FirstOrDefault();

        public static Cutscene Create(Transform parent = null)
        {
            var cutscene = new GameObject("Cutscene").AddComponent<Cutscene>();
            if (parent != null) cutscene.transform.SetParent(parent, false);
            return cutscene;
        }

        public T AddGroup<T>(GameObject actor = null) where T : CutsceneGroup, new()
        {
            var group = new T { actor = actor, name = actor != null ? actor.name : typeof(T).Name };
            groups.Add(group);
            return group;
        }

        /// <summary>Links every group, track and clip to this cutscene.</summary>
        public void Validate()
        {
            foreach (var g in groups) g.Validate(this, null);
        }

        public void Play() => Play(null);

        public void Play(Action callback)
        {
            if (isActive) return;
            Validate();
            onFinish = callback;
            currentTime = 0f;
            isActive = true;
            foreach (var clip in Clips()) clip.started = false;
            OnCutsceneStarted?.Invoke(this);
            Advance(0f);
        }

        public void Stop()
        {
            if (!isActive) return;
            isActive = false;
            foreach (var clip in Clips()) clip.Exit();
            OnCutsceneStopped?.Invoke(this);
            var callback = onFinish;
            onFinish = null;
            callback?.Invoke();
        }

        void Update() { if (isActive) Advance(Time.deltaTime); }

        void Advance(float delta)
        {
            currentTime = Mathf.Min(currentTime + delta, length);
            foreach (var clip in Clips())
                if (!clip.started && currentTime >= clip.startTime) { clip.started = true; clip.Enter(); }
            if (currentTime >= length) Stop();
        }

        IEnumerable<ActionClip> Clips() => groups.SelectMany(g => g.tracks).SelectMany(t => t.clips);
    }

    [Serializable]
    public abstract class CutsceneGroup : IDirectable
    {
        public string name;
        public GameObject actor;
        public List<CutsceneTrack> tracks = new List<CutsceneTrack>();
        public Cutscene root { get; private set; }

        public void Validate(Cutscene root, IDirectable parent)
        {
            this.root = root;
            foreach (var t in tracks) t.Validate(root, this);
        }

        public T AddTrack<T>(string name = null) where T : CutsceneTrack, new()
        {
            var track = new T { name = name ?? typeof(T).Name };
            tracks.Add(track);
            track.Validate(root, this);
            return track;
        }

        /// <summary>A group holds one track of each kind.</summary>
        public bool CanAddTrackOfType(Type type) => !tracks.Any(t => t.GetType() == type);
    }

    [Serializable] public class DirectorGroup : CutsceneGroup { }
    [Serializable] public class ActorGroup : CutsceneGroup { }

    [Serializable]
    public abstract class CutsceneTrack : IDirectable
    {
        public string name;
        public float startTime;
        public List<ActionClip> clips = new List<ActionClip>();
        public Cutscene root { get; private set; }
        public CutsceneGroup parent { get; private set; }

        public void Validate(Cutscene root, IDirectable parent)
        {
            this.root = root;
            this.parent = parent as CutsceneGroup;
        }
    }

    [Serializable]
    public abstract class ActionTrack : CutsceneTrack
    {
        public T AddAction<T>(float time) where T : ActionClip, new()
        {
            var clip = new T { startTime = time };
            clips.Add(clip);
            return clip;
        }
    }

    [Serializable] public class CameraTrack : CutsceneTrack { }
    [Serializable] public class DirectorActionTrack : ActionTrack { }

    /// <summary>Animated properties of the group's actor (kept as data; not sampled here).</summary>
    [Serializable]
    public class ActorPropertiesTrack : CutsceneTrack
    {
        public AnimationDataCollection animationData = new AnimationDataCollection();
    }

    [Serializable]
    public class AnimationDataCollection
    {
        public List<AnimatedParameter> animatedParameters = new List<AnimatedParameter>();
    }

    [Serializable]
    public class AnimatedParameter
    {
    }

    [Serializable]
    public abstract class ActionClip : IDirectable
    {
        public float startTime;
        public virtual float length => 0f;
        [NonSerialized] internal bool started;
        protected internal virtual void Enter() { }
        protected internal virtual void Exit() { }
    }
}

namespace Slate.ActionClips
{
    /// <summary>Plays another cutscene from its start time.</summary>
    [Serializable]
    public class SubCutscene : ActionClip
    {
        public Cutscene cutscene;
        public override float length => cutscene != null ? cutscene.length : 0f;
        protected internal override void Enter() { if (cutscene != null) cutscene.Play(); }
        protected internal override void Exit() { if (cutscene != null) cutscene.Stop(); }
    }
}
