/*
 * Forwards game signals to analytics. Initialize subscribes one handler per signal and Dispose
 * removes the same handlers, so both must run for the subscriptions to stay balanced. Several
 * handlers copy event details into the BookKeeping objects and then call an AnalyticsService
 * trigger that takes no arguments. State changes are turned into click-log data and fired again,
 * and entering the coming-soon state also raises the max-level event.
 */
using Zenject;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;
using Fentaza.Dreamscapes.EnvironmentSignal;
using Dreamscapes.UI;
using Fentaza.Dreamscapes.UI;

public class AnalyticsDecorationEventListener : IInitializable, System.IDisposable
{
    [Inject] AnalyticsService analyticsService;
    [Inject] QuestFinishedSignal questFinishedSignal;
    [Inject] QuestFinishedPendingSignal questFinishedPendingSignal;
    [Inject] ClickLogSignal clickLogSignal;
    [Inject] MaxLevelReachedSignal maxLevelReachedSignal;
    [Inject] RewardDaySignal rewardDaySignal;
    [Inject] ChangeDecorationSignal changeDecorationSignal;
    [Inject] DialogueFinishedSignal dialogueFinishSignal;
    [Inject] DecorateBeginSignal decorateBeginSignal;
    [Inject] CloseDialogueSignal closeDialogueSignal;
    
    /// <summary>
    /// Supplies the previous state name used as the click-log source.
    /// </summary>
    [Inject] UIModel uiModel;
    [Inject] ChangeStateSignal changeStateSignal;

    [Inject] DialogueUIController dialogueUIController;
    /// <summary>
    /// Read only to detect level 1 when a dialogue finishes.
    /// </summary>
    [Inject] PlayerLevelProgressSystem playerLevelProgressSystem;

    [Inject] BookKeepingQuestData bookKeepingQuestData;
    [Inject] BookKeepingDecorationData bookKeepingDecorationData;
    [Inject] BookKeepingMiscData bookKeepingMiscData;
    [Inject] BookKeepingTutorialData bookKeepingTutorialData;

    /// <summary>
    /// clickLogSignal and maxLevelReachedSignal are fired by this class, not listened to, so they
    /// are absent here.
    /// </summary>
    public void Initialize()
    {
        questFinishedSignal.Listen(OnQuestFinished);
        questFinishedPendingSignal.Listen(OnQuestFinishedPending);
        rewardDaySignal.Listen(OnRewardDay);
        changeDecorationSignal.Listen(OnChangeDecoration);
        closeDialogueSignal.Listen(OnDialogueClosed);
        dialogueFinishSignal.Listen(OnFinishDialogue);
        decorateBeginSignal.Listen(HandleDecorateBegin);

        changeStateSignal.Listen(HandleChangeActiveState);
    }

    /// <summary>
    /// Must unlisten exactly the handlers registered in Initialize, or the signals would keep
    /// calling into a disposed listener.
    /// </summary>
    public void Dispose()
    {
        questFinishedSignal.Unlisten(OnQuestFinished);
        questFinishedPendingSignal.Unlisten(OnQuestFinishedPending);
        rewardDaySignal.Unlisten(OnRewardDay);
        changeDecorationSignal.Unlisten(OnChangeDecoration);
        closeDialogueSignal.Unlisten(OnDialogueClosed);
        dialogueFinishSignal.Unlisten(OnFinishDialogue);
        decorateBeginSignal.Unlisten(HandleDecorateBegin);

        changeStateSignal.Unlisten(HandleChangeActiveState);
    }

    void OnQuestFinished()
    {
        analyticsService.Trigger_QuestPlay();
    }

    void OnQuestFinishedPending()
    {

    }

    void HandleDecorateBegin(string itemContext)
    {
        bookKeepingTutorialData.Tutorial_SetCurrentItemContext(itemContext);
    }

    /// <summary>
    /// Coin and clown amounts are stored first, since Trigger_RewardDay receives no data of its
    /// own.
    /// </summary>
    void OnRewardDay(RewardDayData rewardDayData)
    {
        bookKeepingMiscData.rewardDay_coinGet = rewardDayData.coin;
        bookKeepingMiscData.rewardDay_clown = rewardDayData.clown;
        analyticsService.Trigger_RewardDay();
    }

    void OnChangeDecoration()
    {
        // Decoration changes that spent no coins are not reported.
        if (bookKeepingDecorationData.changeDecorationData.coinUsed == 0)
            return;

        analyticsService.Trigger_UpdateDecoration();
    }

    void OnDialogueClosed(string dialogueId, bool skipped)
    {

    }

    void OnFinishDialogue(string dialogueId, bool skipped)
    {
        // At level 1 a finished dialogue is reported twice: first as the first dialogue, then
        // through the general dialogue-finish trigger below.
        if (playerLevelProgressSystem.GetLevelValue() == 1)
        {
            bookKeepingMiscData.firstDialogue_isSkipped = skipped;

            analyticsService.Trigger_FirstDialogue();
        }

        bookKeepingMiscData.dialogueQuestId = dialogueId;
        bookKeepingMiscData.dialogue_isSkipped = skipped;

        analyticsService.Trigger_DialogueFinish();
    }

    /// <summary>
    /// A click log is fired on every state change, even when ConvertClickLogData returns null for
    /// an unmapped target state.
    /// </summary>
    public void HandleChangeActiveState(EnumButtonBehavior buttonBehavior, EnumState targetState)
    {
        clickLogSignal.Fire(AnalyticsUtility.ConvertClickLogData(targetState, uiModel.prevState.Name));

        if (buttonBehavior == EnumButtonBehavior.GoToState
            && targetState == EnumState.MainMenu_ComingSoon)
        {
            HandleMaxLevelReached();
        }
    }

    /// <summary>
    /// The analytics trigger runs before the signal, so listeners of maxLevelReachedSignal run
    /// after the event is recorded. Being public, this can also be called directly.
    /// </summary>
    public void HandleMaxLevelReached()
    {
        analyticsService.Trigger_MaxLevelReached();

        maxLevelReachedSignal.Fire();
    }
}
