// Stand-in for the Spine runtime (Spine): animations as names and durations; tracks run over time and raise Start, Complete and End; nothing is drawn.
using System.Collections.Generic;

namespace Spine
{
    public enum MixPose { Setup, Current, CurrentLayered }
    public enum MixDirection { In, Out }

    public class ExposedList<T> : List<T> { }

    public class Animation
    {
        public string name;
        public float duration;
        public Animation(string name, float duration) { this.name = name; this.duration = duration; }
    }

    public class Event
    {
    }

    // A texture page of an atlas (no textures are loaded here).
    public class AtlasPage
    {
    }

    public class Skin
    {
        public string Name { get; }
        public Skin(string name) { Name = name; }
    }

    public class SkeletonData
    {
        // An animation the asset does not list is taken to last this long (no art data is present here).
        public const float UnknownAnimationDuration = 1f;
        public string Name { get; set; }
        public readonly ExposedList<Animation> Animations = new ExposedList<Animation>();
        public readonly ExposedList<Skin> Skins = new ExposedList<Skin>();

        public Animation FindAnimation(string name) => Animations.Find(a => a.name == name);
        public Skin FindSkin(string name) => Skins.Find(s => s.Name == name);

        internal Animation GetOrAddAnimation(string name)
        {
            var animation = FindAnimation(name);
            if (animation == null) Animations.Add(animation = new Animation(name, UnknownAnimationDuration));
            return animation;
        }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }
        public Skeleton(SkeletonData data) { Data = data; }
        /// <summary>
        /// A skin name the data does not list gives a new empty Skin in this stub. The Spine
        /// runtime throws an ArgumentException for a skin that is not found.
        /// </summary>
        public void SetSkin(string skinName) => Skin = Data.FindSkin(skinName) ?? new Skin(skinName);
    }

    public class TrackEntry
    {
        public Animation animation;
        public int trackIndex;
        public bool loop;
        public float timeScale = 1f, trackTime;
        internal int completedCount;

        public event AnimationState.TrackEntryDelegate Start, End, Complete;
        internal void OnStart() => Start?.Invoke(this);
        internal void OnEnd() => End?.Invoke(this);
        internal void OnComplete() => Complete?.Invoke(this);
        public override string ToString() => animation?.name ?? "<none>";
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Start, End, Complete;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public SkeletonData Data { get; }

        public AnimationState(SkeletonData data) { Data = data; }

        /// <summary>
        /// An animation name the data does not list is added with UnknownAnimationDuration in this
        /// stub. The Spine runtime throws an ArgumentException when the animation is not found.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => SetAnimation(trackIndex, Data.GetOrAddAnimation(animationName), loop);

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            var entry = new TrackEntry { animation = animation, trackIndex = trackIndex, loop = loop };
            ClearTrack(trackIndex);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            entry.OnStart();
            Start?.Invoke(entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public void ClearTrack(int trackIndex)
        {
            var entry = GetCurrent(trackIndex);
            if (entry == null) return;
            tracks[trackIndex] = null;
            entry.OnEnd();
            End?.Invoke(entry);
        }

        // Advances every track; Complete fires each time a track reaches the end of its animation (each loop when looping).
        public void Update(float delta)
        {
            foreach (var entry in tracks.ToArray())
            {
                if (entry == null) continue;
                entry.trackTime += delta * entry.timeScale;
                float duration = entry.animation.duration;
                int completed = duration <= 0f ? 1 : (int)(entry.trackTime / duration);
                if (!entry.loop) completed = System.Math.Min(completed, 1);
                while (entry.completedCount < completed && GetCurrent(entry.trackIndex) == entry)
                {
                    entry.completedCount++;
                    entry.OnComplete();
                    Complete?.Invoke(entry);
                }
            }
        }
    }
}
