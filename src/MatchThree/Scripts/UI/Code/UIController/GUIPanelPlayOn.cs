// The out-of-moves panel: play on (the moves of this loss's play-on reward, for its coins; the shop when they are
// short), or decline: its back button declines the play-on (through the confirmation window when the scene has one).
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class GUIPanelPlayOn : MonoBehaviour
{
    [Inject] private UIEvent _uiEvent;
    [Inject] private LoseSystem _loseSystem;
    [Inject] private DiContainer _container;
    [Inject] private GameRule _gameRule;
    [Inject] private GameController _gameController;
    [Inject] private GameConfigGetter _gameConfigGetter;
    [Inject] private BookKeepingMatchThreeData _bookKeepingMatchThreeData;
    [Inject] private PlayerStateDataMutator _playerStateDataMutator;
    [Inject] private Fentaza.Dreamscapes.MatchThreeSignal.PlayOnSelectedSignal _playOnSelectedSignal;

    public Text textMoves;
    public Text textCost;
    public Button buttonPlayOn;
    public Button buttonClose;

    /// <summary>
    /// Read fresh on each access from the play-on config, by loss count and the rewarded-ads flag.
    /// LoseSystem raises loseCount before Show, so the first loss reads the entry for 1.
    /// </summary>
    private PlayOnRewardData Reward
    {
        get { return _gameConfigGetter.GameConfig_PlayOn_GetPlayOnRewardData(_bookKeepingMatchThreeData.loseCount, _bookKeepingMatchThreeData.isUsingPlayOnRewardedAds); }
    }

    /// <summary>
    /// Listeners are added once here and removed in OnDestroy.
    /// </summary>
    private void Start()
    {
        buttonPlayOn.onClick.AddListener(PlayOn);
        buttonClose.onClick.AddListener(OnBackButtonPressed);
    }

    private void OnDestroy()
    {
        buttonPlayOn.onClick.RemoveListener(PlayOn);
        buttonClose.onClick.RemoveListener(OnBackButtonPressed);
    }

    /// <summary>
    /// Enters the out-of-moves state, then shows the current reward's moves and coin cost.
    /// </summary>
    public void Show()
    {
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MatchThree_OutOfMoves);
        // A reward of 5 moves shows "+5".
        textMoves.text = "+" + Reward.moveRuleExtend;
        textCost.text = Reward.coinCost.ToString();
    }

    public void PlayOn()
    {
        // Read once, so the coin check, the charge and the added moves all use the same reward.
        var reward = Reward;
        if (!_playerStateDataMutator.IsCoinEnough(reward.coinCost))
        {
            // When coins are short, the player is sent to the shop and the loss stays pending:
            // LoseSystem remains inactive.
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.IAP_Shop);
            return;
        }
        _playerStateDataMutator.UseCoin(reward.coinCost, AnalyticsConst.CoinUsageGoal.ADD_MOVE);
        _bookKeepingMatchThreeData.playOnCount++;
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
        _playOnSelectedSignal.Fire(AnalyticsConst.PlayOnSelection.COIN);
        // Adds the reward's moves to the rule's progress, then re-enables LoseSystem so that
        // running out again is judged anew.
        _gameRule.currentProgress += reward.moveRuleExtend;
        _loseSystem.active = true;
        _gameController.ChangeGameState(GameState.ON_PLAYER_CHOOSE);
    }

    public void OnBackButtonPressed()
    {
        // With a confirmation window, that window decides; nothing is surrendered here.
        var confirmWindow = _container.TryResolve<IConfirmPlayOnWindow>();
        if (confirmWindow != null)
        {
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MatchThree_Confirm_PlayOn);
            confirmWindow.ShowConfirmPlayOnWindow();
            return;
        }

        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
        // Marks the level as forced lost and runs LoseSystem's lose path.
        _loseSystem.SurrenderPlayOn();
    }
}
