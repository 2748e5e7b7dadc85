/*
 * Rebuilds a Slate cutscene from serialized data. A root cutscene gets one SubCutscene action for
 * each stored sub-cutscene, and each sub-cutscene gets an actor group for each stored decoration
 * object, holding an actor properties track with its animation data. DeserialzeCutscene wraps the
 * builder coroutine in a UniRx observable, so the work can be spread over frames and the finished
 * root handed to a callback. The three Serializable classes form the stored tree that the
 * coroutine walks: director cutscene, then sub-cutscenes, then actor groups. Scene objects are
 * resolved through the supplied finder by their stored id.
 */
using Slate;
using Slate.ActionClips;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;
using UniRx;
using System.Collections;

namespace Fentaza.Dreamscapes.Environment.Cinematic
{
    /// <summary>
    /// Root of the stored data. Its sub-cutscene array is walked in order, so an empty array yields
    /// a root of length 0.
    /// </summary>
    [Serializable]
    public class SlateDirectorCutscene
    {
        public SlateSubCutsceneData[] SubCutscenesData;

        public SlateDirectorCutscene(SlateSubCutsceneData[] subCutscenesData)
        {
            SubCutscenesData = subCutscenesData;
        }
    }

    /// <summary>
    /// One sub-cutscene. StartTime places it on the root timeline, Length sets its own length, and
    /// GroupName is appended to the quest id to name it.
    /// </summary>
    [Serializable]
    public class SlateSubCutsceneData
    {
        public float StartTime;
        public SlateActorGroupData[] GroupData;
        public string GroupName;
        public float Length;

        public SlateSubCutsceneData(float startTime, SlateActorGroupData[] groupData, string groupName, float length)
        {
            StartTime = startTime;
            GroupData = groupData;
            GroupName = groupName;
            Length = length;
        }
    }
    /// <summary>
    /// One animated decoration object, looked up by DecorationObjectId. StartTime becomes the start
    /// time of its properties track.
    /// </summary>
    [Serializable]
    public class SlateActorGroupData
    {
        public string DecorationObjectId;
        public AnimationDataCollection AnimationData;
        public float StartTime;

        public SlateActorGroupData(string decorationObjectId, AnimationDataCollection animationData, float startTime)
        {
            DecorationObjectId = decorationObjectId;
            AnimationData = animationData;
            StartTime = startTime;
        }
    }

    public class CinematicDeserializer : MonoBehaviour
    {
        const int trackAddedPerFrame = 6;
        /// <summary>
        /// Builds the cutscene tree, yielding at end of frame whenever the running track count
        /// reaches trackGeneratedPerFrameLimit, then sends the root to the observer once and
        /// completes. With the default limit 0 the count is 1 after the first track and 1 &gt;= 0
        /// holds, so it yields after every track. With limit 3 it yields after tracks 3, 6 and so
        /// on. The counter is not reset between sub-cutscenes.
        /// </summary>
        static IEnumerator DeserializeCutSceneCoroutine(string questID, SerializedCinematicData cinematicData, IDecorationObjectFinder finder, int trackGeneratedPerFrameLimit, System.IObserver<Cutscene> observer)
        {
            var rootCutscene = Cutscene.Create(null);
            rootCutscene.gameObject.name = questID;
            int trackAdded = 0;
            float endCutsceneTime = 0;

            // With null data the root is still emitted, with length 0.
            if (cinematicData != null)
            {
                SlateDirectorCutscene directorCutsceneData = cinematicData.Cinematic;
                foreach (var directorData in directorCutsceneData.SubCutscenesData)
                {
                    Cutscene subCS = Cutscene.Create(null);
                    subCS.name = $"{questID}_{directorData.GroupName}";
                    subCS.length = directorData.Length;
                    subCS.Validate();

                    // A director group with a camera track is added only when validation leaves
                    // the new sub-cutscene without one.
                    if (subCS.directorGroup == null)
                    {
                        var director = subCS.AddGroup<DirectorGroup>(null);
                        director.Validate(subCS, null);
                        director.AddTrack<CameraTrack>(null).Validate(subCS, director);
                        subCS.Validate();
                    }

                    foreach (var actorGroupData in directorData.GroupData)
                    {
                        var actorGroup = subCS.AddGroup<ActorGroup>(finder.GetGameObjectByGUID(actorGroupData.DecorationObjectId));
                        actorGroup.Validate(subCS, null);

                        var trackz = actorGroup.AddTrack<ActorPropertiesTrack>(null);
                        // Wraps the stored animated parameters in a new collection on the track.
                        trackz.animationData = new AnimationDataCollection
                        {
                            animatedParameters = actorGroupData.AnimationData.animatedParameters
                        };
                        trackz.startTime = actorGroupData.StartTime;
                        trackz.Validate(subCS, actorGroup);

                        trackAdded++;

                        actorGroup.Validate(subCS, null);

                        if (trackAdded >= trackGeneratedPerFrameLimit)
                        {
                            trackAdded = 0;
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    subCS.Validate();

                    // The sub-cutscene is placed on the root at its stored start time and parented
                    // under the root's transform.
                    var trackAction = AddNewSubCutscene(rootCutscene, directorData.StartTime);
                    trackAction.cutscene = subCS;
                    subCS.transform.parent = rootCutscene.transform;

                    // Root length is the latest end among sub-cutscenes. With one at start 0,
                    // length 5 and another at start 3, length 4, the ends are 5 and 7, so the root
                    // lasts 7.
                    var tempTime = directorData.StartTime + subCS.length;

                    endCutsceneTime = tempTime > endCutsceneTime ? tempTime : endCutsceneTime;
                }

            }

            else
                Debug.Log("Cinematic data not found. Generate default first");

            rootCutscene.length = endCutsceneTime;

            observer.OnNext(rootCutscene);
            observer.OnCompleted();


        }
        /// <summary>
        /// Starts the build; the callback, if given, receives the root cutscene once the coroutine
        /// has finished. The subscription is not kept, so the build cannot be cancelled from here.
        /// </summary>
        public static void DeserialzeCutscene(string questID, SerializedCinematicData cinematicData, IDecorationObjectFinder finder, System.Action<Cutscene> oncompletedCallback = null, int trackGeneratedPerFrameLimit = 0)
        {

            Observable.FromCoroutine<Cutscene>((observer) => DeserializeCutSceneCoroutine(questID, cinematicData, finder, trackGeneratedPerFrameLimit, observer)).Subscribe((s) =>
            {
                if (oncompletedCallback != null)
                    oncompletedCallback(s);
            });
        }
        private static SubCutscene AddNewSubCutscene(Cutscene target, float startTime)
        {
            return AddDirectorActionTrack(target).AddAction<SubCutscene>(startTime);
        }

        /// <summary>
        /// Same as the overload above, with the action placed at time 0.
        /// </summary>
        private static SubCutscene AddNewSubCutscene(Cutscene target)
        {
            return AddDirectorActionTrack(target).AddAction<SubCutscene>(0);
        }

        /// <summary>
        /// Returns a director action track on the target, first giving it a director group with a
        /// camera track if it has none. A new track is added while the group accepts one; otherwise
        /// the first existing DirectorActionTrack is reused.
        /// </summary>
        private static ActionTrack AddDirectorActionTrack(Cutscene target)
        {
            if (target.directorGroup == null)
            {
                var director = target.AddGroup<DirectorGroup>(null);
                director.Validate(target, null);
                director.AddTrack<CameraTrack>(null).Validate(target, director);
            }

            if (target.directorGroup.CanAddTrackOfType(typeof(DirectorActionTrack)))
            {
                return target.directorGroup.AddTrack<DirectorActionTrack>("New Track");
            }
            else
            {
                var existingTrack = target.directorGroup.tracks.First(delegate (CutsceneTrack track)
                {
                    return track is DirectorActionTrack;
                });

                if (existingTrack != null)
                {
                    return (DirectorActionTrack)existingTrack;
                }
            }

            return null;
        }


    }
}
