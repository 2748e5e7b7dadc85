// Quest progress the UI still has to show: the quest just finished, the quests it opened, and the newest task.
using System.Linq;
using Dreamscapes.Quest;
using UniRx;
using Zenject;

namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// Initialize subscribes to the quest-finished signal and Dispose unsubscribes; finishes
    /// signalled before Initialize are not recorded.
    /// </summary>
    public class BookKeepingQuestData : IInitializable, System.IDisposable
    {
        [Inject] private PlayerQuestData playerQuestData;
        [Inject] private PlayerQuestDataMutator playerQuestDataMutator;
        [InjectOptional] private QuestSystem questSystem;
        [Inject] private GlobalSignal.QuestFinishedSignal questFinishedSignal;

        public FinishedQuest finishedQuest;
        public ReactiveProperty<Quest> questNewTask = new ReactiveProperty<Quest>();

        // The finished quest whose completion has not been animated yet.
        public string lastFinishedQuestId
        {
            // The pending id lives in PlayerQuestData through the mutator, so it outlasts this
            // object; reading casts the obscured value to a plain string.
            get { return (string)playerQuestData.unseenFinishQuest.Value; }
            set { playerQuestDataMutator.SetUnseenFinishQuestId(value); }
        }

        // The quests that opened with it and still wait for their "new" animation.
        public ObscuredStringReactiveCollection lastAddedQuestId
        {
            get { return playerQuestData.unseenNewQuest; }
        }

        public bool HavePendingAnimatedQuest
        {
            // True while either the finished-quest animation or any new-quest animation is still
            // pending.
            get { return !string.IsNullOrEmpty(lastFinishedQuestId) || lastAddedQuestId.Count > 0; }
        }

        public void Initialize()
        {
            questFinishedSignal.Listen(HandleQuestFinished);
        }

        public void Dispose()
        {
            questFinishedSignal.Unlisten(HandleQuestFinished);
        }

        public bool ShouldShowQuestWindow()
        {
            return HavePendingAnimatedQuest;
        }

        private void HandleQuestFinished()
        {
            // With no QuestSystem bound, finishing a quest records nothing.
            if (questSystem == null) return;
            var finishedIds = questSystem.GetFinishedQuestIds();
            if (finishedIds.Count == 0) return;

            // The last id in the finished list is taken as the quest that was just finished.
            string questId = (string)finishedIds[finishedIds.Count - 1];
            Quest quest = questSystem.GetQuest(questId);
            if (quest == null) return;

            finishedQuest = new FinishedQuest(quest);
            playerQuestDataMutator.SetUnseenFinishQuestId(questId);

            // Snapshot of the active ids as plain strings; next quests already active are left
            // out, so if quest A leads to B and C while B was active, only C is stored as newly
            // opened.
            var before = questSystem.GetActiveQuests().Select(id => (string)id).ToList();
            var opened = questSystem.GetNextQuests(questId).Where(id => !before.Contains(id) && id != questId).ToList();
            // Called even with an empty list, so it replaces any earlier pending ids; only the
            // first opened quest becomes the new task.
            playerQuestDataMutator.SetUnseenNewQuestId(opened);
            if (opened.Count > 0)
            {
                questNewTask.Value = questSystem.GetQuest(opened[0]);
            }
        }
    }
}
