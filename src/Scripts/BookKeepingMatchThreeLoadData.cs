/*
 * Holds what a match-three level needs when it starts: the level content, the starting boosters, a
 * state id and the scene to return to. After Initialize subscribes it to the play signal, each
 * signal overwrites these values. It also records the active scene as the origin, unless that
 * scene is itself a match-three scene. Reset clears the level data and sets the origin back to
 * "04-Environment".
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class BookKeepingMatchThreeLoadData : IInitializable, IDisposable
    {
        [Inject] private GlobalSignal.PlayerPlayMatchThreeSignal playMatchThreeSignal;
        
		public LevelContentData levelContentData;
		public List<BoosterData> initBoosters;
        public string currentStateId;

        /// <summary>
        /// True when the last play signal carried no state id, and also after construction, since
        /// Reset does not set currentStateId.
        /// </summary>
        public bool IsCurrentStateNormalLevel
        {
            get { return String.IsNullOrEmpty(currentStateId); }
        }

        public string originScene;

        public LoadoutData currentLoadoutData;

        public BookKeepingMatchThreeLoadData()
		{
			Reset();
		}

        public void Initialize()
        {
            playMatchThreeSignal.Listen(HandlePlayMatchThree);
        }

        public void Dispose()
        {
            playMatchThreeSignal.Unlisten(HandlePlayMatchThree);
        }

        void HandlePlayMatchThree(LevelContentData levelContent, List<BoosterData> boosters, string stateId)
        {
            string currentSceneName = SceneManager.GetActiveScene().name;
            // Skipped inside a match-three scene, so replaying from one keeps the scene the player
            // first came from.
            if (!SceneLoaderWrapper.IsMatchThreeScene(currentSceneName))
            {
                SetOriginSceneName(currentSceneName);
            }

            levelContentData = levelContent;
            initBoosters = boosters;
            currentStateId = stateId;
        }

		public void Reset()
		{
			levelContentData = null;
			initBoosters = null;
            SetOriginSceneName("04-Environment");
		}

        public void SetOriginSceneName(string sceneName)
        {
            // A loading scene leaves the previous origin in place instead of falling back to the
            // default.
            if (SceneLoaderWrapper.IsLoadingScene(sceneName))
            {
                return;
            }

            if (SceneLoaderWrapper.IsSceneRecognized(sceneName, true))
            {
                originScene = sceneName;
            }
            else
            {
                originScene = "04-Environment";
            }
        }
    }
}
