/*
 * Handles the first environment visit: it queues two fixed intro dialogues and, once the second
 * one closes, builds a loadout from the container's level goal and loads the match-three scene
 * through the loading screen.
 */
using Dreamscapes.UI;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes.Environment
{
    public class EnvironmentStateFirstInit : EnvironmentState
    {
        [Inject] private DialogueUIController dialogueUiController;
        [Inject] private ZenjectSceneLoader sceneLoader;
        [InjectOptional] private LevelContentData currentLevelContentData;
        [Inject] private DiContainer container;

        [Inject] private CloseDialogueSignal onDialogueClosed;

        [Inject] private AsyncProcessor asyncProcessor;
        [Inject] private BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;
        [Inject] private GlobalSignal.PlayerPlayMatchThreeSignal playerPlayMatchThreeSignal;

        public EnvironmentStateFirstInit(EnvironmentStateHandler stateHandler)
            : base(stateHandler)
        {
        }

        public override void Activate()
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("First Init Start");
            }

            // Listening starts before the dialogues are shown, so no close event is missed.
            onDialogueClosed.Listen(OnDialogueClosed);
            dialogueUiController.ShowDialogue("A00-D00-00", 0);
            dialogueUiController.ShowDialogue("A01-D01-01", 0);
        }

        public override void Deactivate()
        {
            onDialogueClosed.Unlisten(OnDialogueClosed);
        }

        private void OnDialogueClosed(string dialogueId, bool isSkip)
        {
            // StartsWith matches any id with this prefix, and closing the first intro dialogue
            // does nothing here.
            if (dialogueId.StartsWith("A01-D01-01"))
            {
                // Unsubscribes first so this block runs only once.
                Deactivate();

                LevelGoalModel goalModel = container.Resolve<LevelGoalModel>();
                bookKeepingMatchThreeLoadData.currentLoadoutData = new LoadoutData(goalModel, false);

                // Reports the match-three start with a null booster list and an empty string as
                // the third argument.
                playerPlayMatchThreeSignal.Fire(goalModel.levelContentData, (System.Collections.Generic.List<BoosterData>)null, string.Empty);
                SceneLoaderWrapper.LoadLoadingScreenToMatchThree(sceneLoader);
            }
        }
    }
}
