/*
 * Starts a match-three level. It fires an injected signal carrying the level data and any
 * boosters, then loads the match-three scene through the injected scene loader. A null level is
 * only logged, and the method returns without firing or loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using UnityEngine.Events;
using PepperJack.ScreenPresenterFactory;
using Fentaza.Dreamscapes;
// using Kahuna;

namespace Fentaza.Dreamscapes
{
    public class LevelLoadManager : Singleton<LevelLoadManager>
    {
        [Inject]
        private ZenjectSceneLoader sceneLoader;

        [Inject]
        private GlobalSignal.PlayerPlayMatchThreeSignal playMatchThreeSignal;

        public LevelLoadManager()
        {
        }

        public void LoadGameLevel(LevelContentData levelData, List<BoosterData> boosters = null)
        {
            if (levelData == null)
            {
                Debug.LogError("Level Not Found");
                return;
            }

            playMatchThreeSignal.Fire(levelData, boosters, string.Empty);


            // Single mode replaces every scene that is currently loaded.
            this.sceneLoader.LoadScene("05-Match-Three", LoadSceneMode.Single);
        }
    }
}
