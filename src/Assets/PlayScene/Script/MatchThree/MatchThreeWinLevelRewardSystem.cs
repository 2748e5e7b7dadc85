// Counts a won normal level toward the win-level (gown) live event while it runs and is not completed yet.
using System;
using Fentaza.Dreamscapes;
using Zenject;

public class MatchThreeWinLevelRewardSystem : IInitializable, IDisposable
{
    [Inject] private GameStateSignal _gameStateAfterSignal;
    [Inject] private GlobalWinLevelRewardSystem _globalWinLevelRewardSystem;
    [Inject] private BookKeepingMatchThreeLoadData _bookKeepingMatchThreeLoadData;
    [Inject] private BookKeepingUIWinLevelData _bookKeepingUIWinLevelData;
    [Inject] private PlayerStateData _playerStateData;
    [Inject] private PlayerStateDataMutator _playerStateDataMutator;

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
        counted = true;

        if (!_bookKeepingMatchThreeLoadData.IsCurrentStateNormalLevel
            || !_globalWinLevelRewardSystem.IsEventActive
            || _globalWinLevelRewardSystem.IsWinLevelCountCompleted())
            return;

        _playerStateDataMutator.AddPlayerGownWinLevelCount(1);
        _bookKeepingUIWinLevelData.playerWinLevelProgress.Value = (int)_playerStateData.playerGownWinLevelCount.Value;
    }
}
