/*
 * Turns a pending quest finish into an environment state change. Activate subscribes to the
 * pending and finished signals and Deactivate removes the same handlers, so the two calls should
 * be paired to avoid duplicate subscriptions. On a pending finish it reads the quest held in
 * questData and switches to the state that matches its goal, passing the quest id as a constructor
 * argument.
 */
#region

using System;
using Dreamscapes.Quest;
using Zenject;

#endregion

namespace Fentaza.Dreamscapes.Environment
{
	public class EnvironmentQuestController : IInitializable, IActivatable, IDeactivatable
	{
		[Inject] private EnvironmentStateHandler   stateHandler;
		[Inject] private GlobalSignal.QuestFinishedSignal questFinishSignal;
		[Inject] private GlobalSignal.QuestFinishedPendingSignal questFinishedPendingSignal;
		[Inject] private global::Dreamscapes.Quest.QuestSystem questSystem;
		[Inject] private BookKeepingQuestData                  questData;

		public void Initialize()
		{
		}

		public void Activate()
		{
			questFinishedPendingSignal.Listen(OnQuestFinishedPending);
			questFinishSignal.Listen(OnQuestFinished);

		}

		public void Deactivate()
		{
			questFinishedPendingSignal.Unlisten(OnQuestFinishedPending);
			questFinishSignal.Unlisten(OnQuestFinished);
		}

		private void OnQuestFinishedPending()
		{
			// Goal types other than these four cause no state change.
			switch (questData.finishedQuest.Quest.Goal)
			{
				case global::Dreamscapes.Quest.Quest.GoalType.Decorate:
					// Decorate gets an extra true here, where the tap path in
					// InteractableController passes false; the factory hands both values to the
					// state's constructor.
					stateHandler.ChangeState(EnvironmentStates.Decorate, questData.finishedQuest.Id, true);
					break;
				case global::Dreamscapes.Quest.Quest.GoalType.Fix:
					stateHandler.ChangeState(EnvironmentStates.Fix, questData.finishedQuest.Id);
					break;
				case global::Dreamscapes.Quest.Quest.GoalType.EndDay:
					stateHandler.ChangeState(EnvironmentStates.EndDay, questData.finishedQuest.Id);
					break;
				case global::Dreamscapes.Quest.Quest.GoalType.Dialogue:
					stateHandler.ChangeState(EnvironmentStates.Dialogue, questData.finishedQuest.Id);
					break;
			}
		}
		
		private void OnQuestFinished()
		{
		}
	}
}
