// Gives the extra moves earned by an ad in the loadout window once the level starts, and uses the bonus up.
using System;
using Fentaza.Dreamscapes;
using Zenject;
using MatchThreeSignal = Fentaza.Dreamscapes.MatchThreeSignal;

public class LoadoutBonusRewardSystem : IInitializable, IDisposable
{
    [Inject] private GameStateSignal _gameStateAfterSignal;
    [Inject] private BookKeepingPlayerData _bookKeepingPlayerData;
    [Inject] private GameConfigGetter _gameConfigGetter;
    [Inject] private GameRule _gameRule;
    [Inject] private MatchThreeSignal.AddBonusMoveSignal _addBonusMoveSignal;

    /// <summary>
    /// Set on the first ON_AFTER_START, before the bonus flag is checked. Later repeats of that
    /// state never grant moves, whether or not the bonus was on.
    /// </summary>
    private bool given;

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
        if (newGameState != GameState.ON_AFTER_START || given)
            return;
        given = true;

        if (!_bookKeepingPlayerData.isUsingLoadoutAdsBonus.Value)
            return;

        // The amount comes from the game config and is added straight to the rule's
        // currentProgress.
        int moves = _gameConfigGetter.GameConfig_LoadoutRewardedAds_GetMoveAddedAmount().Value;
        _gameRule.currentProgress += moves;
        // Clearing the flag uses up the bonus, so the next level starts without it unless it is
        // set again. The signal then reports the source and amount.
        _bookKeepingPlayerData.SetIsUsingLoadoutAdsBonus(false);
        _addBonusMoveSignal.Fire(AnalyticsConst.AddBonusMoveSource.LOADOUT_ADS, moves);
    }
}
