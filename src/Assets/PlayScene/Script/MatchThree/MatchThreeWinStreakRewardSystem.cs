// Keeps the win streak of the win-streak live event: a won normal level adds to it, a lost one breaks it; a normal level
// starts with the rewards of the tier the streak has reached (bombs on the board, extra moves).
using System;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using Zenject;

public class MatchThreeWinStreakRewardSystem : IInitializable, IDisposable
{
    [Inject] private GameStateSignal _gameStateAfterSignal;
    [Inject] private BookKeepingMatchThreeData _bookKeepingMatchThreeData;
    [Inject] private BookKeepingMatchThreeLoadData _bookKeepingMatchThreeLoadData;
    [Inject] private PlayerStateData _playerStateData;
    [Inject] private PlayerStateDataMutator _playerStateDataMutator;
    [Inject] private GlobalWinStreakRewardSystem _globalWinStreakRewardSystem;
    [Inject] private BoosterSystem _boosterSystem;
    [Inject] private GameRule _gameRule;

    /// <summary>
    /// Guards the win and loss handling, so the streak changes at most once per level.
    /// </summary>
    private bool counted;
    /// <summary>
    /// Guards the tier rewards, so they are given at most once per level.
    /// </summary>
    private bool rewarded;

    public void Initialize()
    {
        // Snapshots the counts before this level's result changes them. The tier choice uses the
        // resetable snapshot.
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
        // Once the result is counted, nothing more happens. Levels that are not normal are ignored
        // entirely, including their tier rewards.
        if (counted || !_bookKeepingMatchThreeLoadData.IsCurrentStateNormalLevel)
            return;

        // Tier rewards are given on the first ON_PLAYER_CHOOSE.
        if (newGameState == GameState.ON_PLAYER_CHOOSE && !rewarded)
        {
            rewarded = true;
            GiveTierRewards();
        }

        if (newGameState == GameState.ON_WIN)
        {
            counted = true;
            // A win raises both counts. A loss resets only the resetable one, so
            // playerWinStreakCount is never lowered here.
            _playerStateDataMutator.AddWinStreakCount(1);
            _playerStateDataMutator.AddWinStreakResetableCount(1);
        }
        else if (newGameState == GameState.ON_LOSE)
        {
            counted = true;
            _playerStateDataMutator.ResetWinStreakResetableCount();
        }
    }

    // The rewards of the highest tier the streak (as the level began) has reached.
    private void GiveTierRewards()
    {
        var eventData = _globalWinStreakRewardSystem.GetCurrentWinStreakRewardActionData();
        // With no event data, or a date that is not valid, no rewards are given.
        if (eventData == null || !eventData.IsDateValid())
            return;

        WinStreakRewardData tier = null;
        // Picks the highest tier at or below the snapshot. With tiers at 1, 3 and 5, a snapshot of
        // 4 picks tier 3; a snapshot of 0 picks none.
        foreach (var data in eventData.winStreakData)
            if (data.winStreakCount <= _bookKeepingMatchThreeData.originWinStreakResetableCount && (tier == null || data.winStreakCount > tier.winStreakCount))
                tier = data;
        if (tier == null)
            return;

        var bombs = new List<ExplosiveType>();
        foreach (var reward in tier.rewards)
        {
            // ADD_MOVE adds its amount to currentProgress. Every other type adds that many bombs
            // of the matching kind.
            if (reward.rewardType == WinStreakRewardType.ADD_MOVE)
            {
                _gameRule.currentProgress += reward.amount;
                continue;
            }
            for (int i = 0; i < reward.amount; i++)
                bombs.Add(BombOf(reward.rewardType));
        }
        // Called even when the tier has no bomb rewards, so it then gets an empty list.
        _boosterSystem.SpawnInitBooster(bombs);
    }

    private static ExplosiveType BombOf(WinStreakRewardType rewardType)
    {
        switch (rewardType)
        {
            case WinStreakRewardType.EXPLOSIVE_RAINBOW: return ExplosiveType.RAINBOW;
            case WinStreakRewardType.EXPLOSIVE_AREA: return ExplosiveType.AREA;
            case WinStreakRewardType.EXPLOSIVE_ARCHER: return ExplosiveType.FLYING;
            // Any reward type not listed above becomes a STRIPE bomb.
            default: return ExplosiveType.STRIPE;
        }
    }
}
