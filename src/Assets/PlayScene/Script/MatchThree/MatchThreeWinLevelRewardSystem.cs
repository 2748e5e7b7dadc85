// Counts a won normal level toward the win-level (gown) live event while it runs and is not completed yet: a checkpoint
// reached grants its rewards, and the event's progress window shows the bar moving.
using System;
using System.Linq;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using Zenject;

public class MatchThreeWinLevelRewardSystem : IInitializable, IDisposable
{
    [Inject] private GameStateSignal _gameStateAfterSignal;
    [Inject] private GlobalWinLevelRewardSystem _globalWinLevelRewardSystem;
    [Inject] private BookKeepingMatchThreeLoadData _bookKeepingMatchThreeLoadData;
    [Inject] private BookKeepingUIWinLevelData _bookKeepingUIWinLevelData;
    [Inject] private PlayerStateData _playerStateData;
    [Inject] private PlayerStateDataMutator _playerStateDataMutator;
    [Inject] private RewardClaimerSystem _rewardClaimerSystem;
    [Inject] private UIEvent _uiEvent;

    private bool counted;

    public void Initialize()
    {
        _gameStateAfterSignal.Listen(HandleGameStateChanged);
    }

    public void Dispose()
    {
        _gameStateAfterSignal.Unlisten(HandleGameStateChanged);
    }

    private void HandleGameStateChanged(GameState newGameState)
    {
        if (newGameState != GameState.ON_WIN || counted)
            return;
        // Set before the eligibility checks, so a second ON_WIN never counts, even when the first
        // was not eligible.
        counted = true;

        // Only normal levels count, and only while the event is active and its win target has not
        // been reached.
        if (!_bookKeepingMatchThreeLoadData.IsCurrentStateNormalLevel
            || !_globalWinLevelRewardSystem.IsEventActive
            || _globalWinLevelRewardSystem.IsWinLevelCountCompleted())
            return;

        // The count is added first and then read back, so the checkpoint lookup uses the new
        // total, e.g. 4 becomes 5.
        _playerStateDataMutator.AddPlayerGownWinLevelCount(1);
        int winCount = (int)_playerStateData.playerGownWinLevelCount.Value;
        int checkpoint = _globalWinLevelRewardSystem.GetCheckpointIndexBasedOnWinCount(winCount);
        // A negative index means this count reached no checkpoint. Otherwise, that checkpoint's
        // rewards are cast to IRewardData and claimed.
        if (checkpoint >= 0)
            _rewardClaimerSystem.ClaimRewardList(_globalWinLevelRewardSystem.GetCurrentWinLeveRewardActionData().winCountRewardData[checkpoint].rewards.Cast<IRewardData>().ToList());
        // The progress window is shown first, and then the bookkept progress is set to the new
        // count.
        _uiEvent.ShowUIOnly(EnumState.WinLevel_Progress_Bar);
        _bookKeepingUIWinLevelData.playerWinLevelProgress.Value = winCount;
    }
}
