// Keeps the win streak of the win-streak live event: a won normal level adds to it, a lost one breaks it.
using System;
using Fentaza.Dreamscapes;
using Zenject;

public class MatchThreeWinStreakRewardSystem : IInitializable, IDisposable
{
    [Inject] private GameStateSignal _gameStateAfterSignal;
    [Inject] private BookKeepingMatchThreeData _bookKeepingMatchThreeData;
    [Inject] private BookKeepingMatchThreeLoadData _bookKeepingMatchThreeLoadData;
    [Inject] private PlayerStateData _playerStateData;
    [Inject] private PlayerStateDataMutator _playerStateDataMutator;

    private bool counted;

    public void Initialize()
    {
        _bookKeepingMatchThreeData.originWinStreakCount = (int)_playerStateData.playerWinStreakCount.Value;
        _bookKeepingMatchThreeData.originWinStreakResetableCount = (int)_playerStateData.playerWinStreakResetableCount.Value;
        _gameStateAfterSignal.Listen(HandleGameStateChanged);
    }

    public void Dispose()
    {
        _gameStateAfterSignal.Unlisten(HandleGameStateChanged);
    }

    private void HandleGameStateChanged(GameState newGameState)
    {
        if (counted || !_bookKeepingMatchThreeLoadData.IsCurrentStateNormalLevel)
            return;

        if (newGameState == GameState.ON_WIN)
        {
            counted = true;
            _playerStateDataMutator.AddWinStreakCount(1);
            _playerStateDataMutator.AddWinStreakResetableCount(1);
        }
        else if (newGameState == GameState.ON_LOSE)
        {
            counted = true;
            _playerStateDataMutator.ResetWinStreakResetableCount();
        }
    }
}
