// Charges the cost of playing a level: a lost level takes one life (of the current state's life pool).
using System;
using Fentaza.Dreamscapes;
using Zenject;

public class MatchThreeCostController : IInitializable, IDisposable
{
    [Inject] private GameStateSignal _gameStateAfterSignal;
    [Inject] private LifeSystem _lifeSystem;
    [Inject] private BookKeepingMatchThreeLoadData _bookKeepingMatchThreeLoadData;

    private bool charged;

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
        if (newGameState != GameState.ON_LOSE || charged)
            return;
        charged = true;
        _lifeSystem.DecreaseLife(_bookKeepingMatchThreeLoadData.currentStateId ?? string.Empty, 1, true);
    }
}
