// Suggests the hammer (shovel booster) when few moves are left and it is unlocked; withdraws it when the level ends.
using System;
using Fentaza.Dreamscapes;
using Zenject;
using MatchThreeSignal = Fentaza.Dreamscapes.MatchThreeSignal;

public class HammerSuggestionSystem : IInitializable, IDisposable
{
    [Inject] private RuleLimitChanged _ruleLimitChangedSignal;
    [Inject] private GameStateSignal _gameStateAfterSignal;
    [Inject] private MatchThreeSignal.HammerSuggestionSignal _hammerSuggestionSignal;
    [Inject] private MatchThreeSetting _matchThreeSetting;
    [Inject] private PlayerBoosterData _playerBoosterData;

    /// <summary>
    /// Holds the last value fired. It starts false, so nothing is fired until a suggestion first
    /// becomes true.
    /// </summary>
    private bool suggested;

    public void Initialize()
    {
        _ruleLimitChangedSignal.Listen(HandleRuleLimitChanged);
        _gameStateAfterSignal.Listen(HandleGameStateChanged);
    }

    public void Dispose()
    {
        _ruleLimitChangedSignal.Unlisten(HandleRuleLimitChanged);
        _gameStateAfterSignal.Unlisten(HandleGameStateChanged);
    }

    private void HandleRuleLimitChanged(float currentLimit, float previousLimit)
    {
        // With a setting of 5, a limit of 5 suggests, 6 does not, and 0 does not, because no moves
        // remain. The shovel must also be unlocked.
        bool suggest = currentLimit > 0 && currentLimit <= _matchThreeSetting.ruleLimitToShowRemainingMoveUI
            && (bool)_playerBoosterData.shovelUnlocked.Value;
        SetSuggested(suggest);
    }

    private void HandleGameStateChanged(GameState newGameState)
    {
        // A win or loss withdraws the suggestion even if the limit is still within range.
        if (newGameState == GameState.ON_WIN || newGameState == GameState.ON_LOSE)
            SetSuggested(false);
    }

    private void SetSuggested(bool suggest)
    {
        // Repeated limit changes with the same outcome fire nothing.
        if (suggested == suggest)
            return;
        suggested = suggest;
        _hammerSuggestionSignal.Fire(suggest);
    }
}
