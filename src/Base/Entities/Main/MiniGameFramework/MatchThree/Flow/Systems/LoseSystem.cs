// Decides what a lost level leads to: the out-of-moves (play-on) window while a play-on is on offer, otherwise ON_LOSE and the lose window (the advice window).
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using Zenject;

public class LoseSystem : BaseSystem
{
    [Inject] private GameController _gameController;
    [Inject] private BookKeepingMatchThreeData _bookKeepingMatchThreeData;
    [Inject] private UIEvent _uiEvent;
    [Inject] private DiContainer _container;
    [Inject] private Fentaza.Dreamscapes.MatchThreeSignal.PlayerLoseSignal _playerLoseSignal;

    public bool IsLost { get; private set; }

    protected override void ExecuteSystem()
    {
        if (IsLost || _bookKeepingMatchThreeData.Win)
            return;

        _bookKeepingMatchThreeData.loseCount++;   // the play-on reward for the n-th loss of the level
        var playOnPanel = _container.TryResolve<GUIPanelPlayOn>();
        if (_bookKeepingMatchThreeData.CanPlayOn && playOnPanel != null)
        {
            active = false;   // one offer at a time (the time rule asks each frame at 0), until the player plays on
            playOnPanel.Show();
        }
        else
        {
            Lose();
        }
    }

    // The player declined the play-on offer.
    public void SurrenderPlayOn()
    {
        _bookKeepingMatchThreeData.forceLose = true;
        Lose();
    }

    private void Lose()
    {
        if (IsLost || _bookKeepingMatchThreeData.Win)
            return;
        IsLost = true;
        _gameController.ChangeGameState(GameState.ON_LOSE);
        _playerLoseSignal.Fire();

        var loseWindow = _container.TryResolve<ILoseWindow>();
        if (loseWindow != null)
            loseWindow.ShowLoseWindow();
        else
            _container.Resolve<AdviceSystem>().ShowAdviceWindow();   // its Close leads to the loadout's retry
    }
}
