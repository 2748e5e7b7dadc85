/*
 * Shows a match-three level's name before play and starts the level with the boosters the player
 * toggled on. A level arrives either as a raw text asset or as parsed LevelData, and each Open
 * overload clears the other source. ClickPlayButton collects the chosen boosters, fires the play
 * signal, and loads the loading screen only when level data is present.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fentaza.Dreamscapes;
using UniRx;
// using Vellaro.Utils;
using Zenject;

namespace Fentaza.Dreamscapes.UI
{
    public class LoadoutViewController : MonoBehaviour
    {
        [Inject] private ZenjectSceneLoader _sceneLoader;
        [Inject] private BookKeepingMatchThreeLoadData BookKeepingMatchThreeLoadData;
        [Inject] private GlobalSignal.PlayerPlayMatchThreeSignal playerPlayMatchThreeSignal;

        private TextAsset _levelTextAsset;
        /// <summary>
        /// The container may not provide this, so Open() checks it for null.
        /// </summary>
        [InjectOptional] private LevelData _levelData;
        // Components
        public Text textLevelName;
        /// <summary>
        /// Matched by index with boosterData, which needs at least as many entries as there are
        /// toggles.
        /// </summary>
        public ToggleBooster[] toggleBoosters;
        public List<BoosterData> boosterData;

       
        #region Component Events

        private void OnEnable()
        {
            Open();
        }

        public void Open()
        {

            // Without level data, the label keeps whatever text it already had.
            if (_levelData != null) textLevelName.text = _levelData.LevelName;
        }

        public void Open(TextAsset levelTextAsset)
        {
            _levelTextAsset = levelTextAsset;
            _levelData = null;

            textLevelName.text = _levelTextAsset.name;
        }

        public void Open(LevelData levelData)
        {
            _levelTextAsset = null;
            _levelData = levelData;

            textLevelName.text = _levelData.LevelName;
        }

        

        public void ClickPlayButton()
        {
            List<BoosterData> chosenBoosters = new List<BoosterData>();
            // With toggles 0 and 2 on, chosenBoosters holds boosterData[0] and boosterData[2] in
            // that order.
            for (int i = 0, l = toggleBoosters.Length; i < l; i++)
            {
                if (toggleBoosters[i].GetComponent<Toggle>().isOn) chosenBoosters.Add(boosterData[i]);
            }

            if (_levelTextAsset != null)
            {
                // Parses the text asset so that the scene-load check below passes.
                _levelData = LevelDataContainer.GetLevelData(_levelTextAsset);
            }

            playerPlayMatchThreeSignal.Fire(new LevelContentData(_levelTextAsset.name, _levelTextAsset.text), chosenBoosters, string.Empty);
            if (_levelData != null)
            {
                // The signal fires either way, but the scene changes only when level data exists.
                SceneLoaderWrapper.LoadLoadingScreenToMatchThree(_sceneLoader);
            }
        }
        #endregion
    }
}
