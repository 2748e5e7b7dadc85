/*
 * Holds the scene's decoration objects and restores their quest state when the scene starts.
 * Initialize runs a coroutine on the shared AsyncProcessor that waits each frame until
 * SetDecorationObjects supplies the list. It then resets every object to its default state,
 * applies each finished quest id to the matching objects, and restores the player's saved
 * selection index for those objects. The same list backs the quest lookups, and quest data decides
 * whether a decoration can be redecorated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dreamscapes.Quest;
using I2.Loc;
// using Vellaro.BaseUtils;


namespace Fentaza.Dreamscapes.Environment
{
    public class DecorationsManager : Zenject.IInitializable, IDisposable
    {
        /// <summary>
        /// Term prefix; the decoration id is appended after a slash to form the localization key.
        /// </summary>
        public const string LocalizationKeyDecorationNames = @"DecorationNames";

        [Serializable]
        public class SceneSettings
        {
            /// <summary>
            /// Filled at runtime by SetDecorationObjects, which replaces the whole list;
            /// CoInitialize and the quest lookups read it.
            /// </summary>
            [AdvancedInspector.ReadOnly]
            public System.Collections.Generic.List<DecorationObject> DecorationObjects;
        }

        [Serializable]
        public class DataSettings
        {
            public DecorationColliderDatabase DecorationColliderDatabase => decorationColliderDatabase;

            [UnityEngine.SerializeField]
            private DecorationColliderDatabase decorationColliderDatabase;
        }

        private readonly AsyncProcessor asyncProcessor;
        private readonly SceneSettings sceneSettings;
        private readonly DataSettings dataSettings;
        private readonly QuestSystem questSystem;

        /// <summary>
        /// These are field-injected after construction, so they are unset inside the constructor
        /// and only used from later calls.
        /// </summary>
        [Zenject.Inject] private QuestDatabase questDatabase;
        [Zenject.Inject] private PlayerDataManager playerDataManager;
        [Zenject.Inject] private PlayerDecorationDataMutator playerDecorationDataMutator;

        /// <summary>
        /// Set once by SetDecorationObjects and never cleared; CoInitialize spins on it, so without
        /// that call initialization never proceeds.
        /// </summary>
        private bool decorationsIsSet = false;

        public DecorationsManager(AsyncProcessor asyncProcessor, SceneSettings sceneSettings, DataSettings dataSettings, QuestSystem questSystem)
        {
            this.asyncProcessor = asyncProcessor;
            this.sceneSettings = sceneSettings;
            this.dataSettings = dataSettings;
            this.questSystem = questSystem;
        }

        public void Initialize()
        {
            this.asyncProcessor.StartCoroutine(CoInitialize());
        }

        public void Dispose()
        {
        }

        public void SetDecorationObjects(List<DecorationObject> decorationObjects)
        {
            sceneSettings.DecorationObjects = decorationObjects;
            decorationsIsSet = true;
        }

        /// <summary>
        /// Returns every object with at least one quest state for the model's QuestId, or an empty
        /// array when none match.
        /// </summary>
        public DecorationObject[] GetSceneObjectsByQuest(QuestModel questModel)
        {
            var objects =
                sceneSettings.DecorationObjects.Where(x => x.QuestStates.Any(y => y.QuestId == questModel.QuestId));

            var enumerable = objects.ToList();

            if (objects == null)
            {
                throw new Exception("Can't find DecorationObject with QuestModel: " + questModel);
            }

            return enumerable.ToArray();
        }

        public DecorationObject[] GetSceneObjectsByQuestId(string questId)
        {
            var objects =
                sceneSettings.DecorationObjects.Where(obj => obj.QuestStates.Any(state => state.QuestId == questId));

            var enumerable = objects.ToList();

            if (objects == null)
            {
                throw new Exception("Can't find DecorationObject with QuestId: " + questId);
            }

            return enumerable.ToArray();
        }

        public QuestModel GetQuestModelById(string questId)
        {
            return questDatabase.GetQuestModel(questId);
        }

        /// <summary>
        /// True only for quests whose goal is Decorate and which are already finished; a finished
        /// quest with another goal still returns false.
        /// </summary>
        public bool CanRedecorate(DecorationObject.QuestState questState)
        {
            var goal = questDatabase.GetQuestModel(questState.QuestId).Goal;
            if (goal != Quest.GoalType.Decorate)
            {
                return false;
            }

            var finishedQuestIds = questSystem.GetFinishedQuestIds().ToList();
            return finishedQuestIds.Contains(questState.QuestId);
        }

        public string GetLocalizedDecorationName(string decorationId)
        {
            // For id "Fountain" the key is "DecorationNames/Fountain"; a null or empty translation
            // falls back to the raw id.
            string key = LocalizationKeyDecorationNames + @"/" + decorationId;
            string translation = LocalizationManager.GetTermTranslation(key);

            return string.IsNullOrEmpty(translation) ? decorationId : translation;
        }

        private System.Collections.IEnumerator CoInitialize()
        {
            // Wait for decoration objects
            while (!decorationsIsSet)
            {
                yield return null;
            }

            var finishedQuests = questSystem.GetFinishedQuestIds();

            // List for storing decorationObjects with same ids
            var tempDecorationObjects = new List<DecorationObject>();

            // Set the default active quest state to every decoration object
            for (var i = 0; i < sceneSettings.DecorationObjects.Count; i++)
            {
                // Runs for all objects before the finished-quest pass below, so an object that
                // matches no finished quest keeps only its default state.
                sceneSettings.DecorationObjects[i].SetDefaultActiveQuestState();
            }

            // Foreach quest find decoration objects and set active quest state
            for (var i = 0; i < finishedQuests.Count; i++)
            {
                string id = finishedQuests[i];
                foreach (var dObj in GetSceneObjectsByQuestId(finishedQuests[i]))
                {
                    dObj.SetActiveQuestState(id);
                    // An object matching several finished quests is added once per match, so its
                    // selected index is set more than once.
                    tempDecorationObjects.Add(dObj);
                }
            }

            // Foreach decoration object get and set selected index from player data
            for (var i = 0; i < tempDecorationObjects.Count; i++)
            {
                var decorationObject = tempDecorationObjects[i];
                // The saved index is looked up by the quest id of the object's current active
                // quest state, read after all finished quests were applied.
                var index = playerDecorationDataMutator.GetDecorationIndex(decorationObject.ActiveQuestState.QuestId);
                decorationObject.SetSelectedIndex(index);
            }
        }
    }
}
