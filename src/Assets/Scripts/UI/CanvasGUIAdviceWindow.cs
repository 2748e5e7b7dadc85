/*
 * Shows a booster advice modal that lets the player either use a booster they already own or buy
 * one with coins. SetBooster must run first: it picks USE or BUY from the owned amount, fills the
 * UI, sets the cost and hooks the close and back-button callbacks. Every path out of the window
 * goes through Close. Close fires the response signal and pops this modal. It then marks the
 * current loadout as a retry with a quit action and moves to the loadout screen.
 */
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;
using Fentaza.Dreamscapes.MatchThreeSignal;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public class CanvasGUIAdviceWindow : PrefabBasedMono
{
    [Inject] LevelData _leveldata;
    [Inject] GameConfigGetter gameConfigGetter;
    [Inject(Optional = true)] GameplayUIStateManager _gameplayUIStateManager;
    [Inject] QuitSystem _quitSystem;
    [Inject] UIEvent _uiEvent;
    [Inject] RewardSpriteData rewardSpriteData;
    [Inject] InGameBoosterBoughtSignal inGameBoosterBoughtSignal;
    [Inject] BoosterBoughtSignal boosterBoughtSignal;
    [Inject] IAPWindowOpenedSignal iapWindowOpenedSignal;
    [Inject] AdviceBoosterResponseSignal adviceResponseSignal;
    [Inject] PlayerLevelProgressSystem playerLevelProgressSystem;
    [Inject] PlayerStateDataMutator playerStateDataMutator;
    [Inject] PlayerBoosterData playerBoosterData;
    [Inject] PlayerBoosterDataMutator playerBoosterDataMutator;
    [Inject] BookKeepingRewardData bookKeepingRewardData;
    [Inject] BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;
    [Inject] private LocalizationSystem localizationSystem;

    /// <summary>
    /// State set by SetBooster and read by the buy button and Close; for a booster type with no
    /// cost branch below, cost keeps its previous value.
    /// </summary>
    BoosterData _boosterData;
    BoosterType _boosterType;
    int cost;
    bool fromLoadout;
    AdviceType adviceType;

    public Image boosterImage;
    public Text informationText;
    public Button buttonBuy;
    public Text textCost;
    public Text textBoosterAmount;
    public Button buttonClose;
    public GameObject buySection;
    public GameObject useSection;

    public UnityEvent eventOnClose;

    public override void Reset()
    {

    }

    /// <summary>
    /// Listeners are added on enable and removed on disable, so showing the window again does not
    /// stack duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        buttonBuy.onClick.AddListener(ClickBuyButton);
        buttonClose.onClick.AddListener(OnBackButtonPressed);

    }

    void OnDisable()
    {
        buttonBuy.onClick.RemoveListener(ClickBuyButton);
        buttonClose.onClick.RemoveListener(OnBackButtonPressed);

    }

    /// <summary>
    /// Drives the window through the UI state machine rather than toggling objects: true pushes the
    /// advice state and false pops the top state.
    /// </summary>
    public void SetCanvasActive(bool active)
    {
        if (active)
        {
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MatchThree_Advice);

        }
        else
        {
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
        }

    }

    /// <summary>
    /// onCloseEvent is optional; when given, it runs at the next Close, after which all close
    /// listeners are cleared.
    /// </summary>
    public void SetBooster(BoosterData boosterData, UnityAction onCloseEvent = null)
    {
        this._boosterData = boosterData;
        _boosterType = boosterData.boosterType;
        int playerBoosterAmount = playerBoosterDataMutator.GetBoosterAmount(_boosterData.boosterType);

        // Example: owning 2 of this booster gives USE and shows 2; owning 0 gives BUY and shows
        // the configured purchase amount.
        if (playerBoosterAmount > 0)
        {
            adviceType = AdviceType.USE;
        }
        else
        {
            adviceType = AdviceType.BUY;
        }

        if (adviceType == AdviceType.USE)
        {
            if (textBoosterAmount != null)
            {
                textBoosterAmount.text = playerBoosterAmount.ToString();
            }

        }
        else
        {
            if (textBoosterAmount != null)
            {
                textBoosterAmount.text = gameConfigGetter.GameConfig_Booster_GetBoosterAmountPurchase().Value.ToString();
            }

        }

        RefreshBuyOrUseSection();
        boosterImage.sprite = this._boosterData.boosterIcon;
        // The translation key is built from the booster asset's name.
        informationText.text = LocalizationWrapper.GetTranslation("Boosters/advice/" + this._boosterData.name, true);

        // Each booster type reads its own coin cost from the game config, truncated to an int.
        if (this._boosterData.boosterType == BoosterType.SHOVEL)
        {
            cost = (int)gameConfigGetter.GameConfig_Booster_GetShovelCoinCost().Value;
        }
        else if (this._boosterData.boosterType == BoosterType.SHOVEL_STRIPE)
        {
            cost = (int)gameConfigGetter.GameConfig_Booster_GetShovelStripeCoinCost().Value;
        }
        else if (this._boosterData.boosterType == BoosterType.SHOVEL_AREA)
        {
            cost = (int)gameConfigGetter.GameConfig_Booster_GetShovelAreaCoinCost().Value;
        }
        else if (this._boosterData.boosterType == BoosterType.STRIPE_AREA)
        {
            cost = (int)gameConfigGetter.GameConfig_Booster_GetBooster1CoinCost().Value;
        }
        else if (this._boosterData.boosterType == BoosterType.MADNESS)
        {
            cost = (int)gameConfigGetter.GameConfig_Booster_GetBooster2CoinCost().Value;
        }
        else if (this._boosterData.boosterType == BoosterType.DOUBLE_FLYING)
        {
            cost = (int)gameConfigGetter.GameConfig_Booster_GetBooster3CoinCost().Value;
        }

        textCost.text = cost.ToString();
        buttonBuy.interactable = true;

        if (onCloseEvent != null)
        {
            eventOnClose.AddListener(onCloseEvent);
        }

        // The state manager is an optional injection, so the back-button hook is added only when
        // one is present.
        if (_gameplayUIStateManager != null)
        {
            _gameplayUIStateManager.OnBackButtonEvent.AddListener(OnBackButtonPressed);
        }
    }

    public void RefreshBuyOrUseSection()
    {
        if (adviceType == AdviceType.USE)
        {
            buySection.SetActive(false);
            useSection.SetActive(true);
        }
        else
        {
            buySection.SetActive(true);
            useSection.SetActive(false);
        }
    }
    /// <summary>
    /// buy is true when the booster is used or bought and false on close or back; it is sent to the
    /// response signal together with the advice type.
    /// </summary>
    public void Close(bool buy)
    {
        adviceResponseSignal.Fire(buy, adviceType);

        if (eventOnClose != null)
        {
            eventOnClose.Invoke();
            // Cleared after invoking so callbacks added by one SetBooster call do not fire again
            // on a later close.
            eventOnClose.RemoveAllListeners();
        }

        if (_gameplayUIStateManager != null)
        {
            _gameplayUIStateManager.currentModal = GameModal.NONE;
            // Removes every back-button listener, not just this window's.
            _gameplayUIStateManager.OnBackButtonEvent.RemoveAllListeners();
        }

        SetCanvasActive(false);

        // Closing always returns to the loadout as a retry of the current level.
        bookKeepingMatchThreeLoadData.currentLoadoutData.retry = true;

        // Event loadouts get their progress set to the level value minus one.
        if (bookKeepingMatchThreeLoadData.currentLoadoutData is LoadoutEventData)
        {
            (bookKeepingMatchThreeLoadData.currentLoadoutData as LoadoutEventData).SetProgress(playerLevelProgressSystem.GetLevelValue(bookKeepingMatchThreeLoadData.currentStateId) - 1);
        }

        // Replaces the loadout data with a copy built with a null first action and a second action
        // that quits the match-three scene.
        bookKeepingMatchThreeLoadData.currentLoadoutData = bookKeepingMatchThreeLoadData.currentLoadoutData.
            WithAction(null,
            () =>
            {
                _quitSystem.QuitFromMatchThree();
            });

        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Generic_Loadout);

        // After a use or a purchase, the booster type is passed to the loadout booster screen's
        // static OnSetBoosterOn.
        if (buy)
        {
            CanvasGUILoadoutBooster.OnSetBoosterOn(_boosterType);
        }
    }

    /// <summary>
    /// In USE mode this just closes with true. In BUY mode it checks coins: with enough, it spends
    /// them, grants the configured amount, fires a bought signal, closes and shows a reward screen;
    /// otherwise it opens the IAP shop.
    /// </summary>
    public void ClickBuyButton()
    {
        if (adviceType == AdviceType.USE)
        {
            Close(true);
        }
        else if (adviceType == AdviceType.BUY)
        {
            if (playerStateDataMutator.IsCoinEnough(cost))
            {
                playerStateDataMutator.UseCoin(cost, AnalyticsUtility.Booster_GetCoinUsageBooster(_boosterType));

                int amount = (int)gameConfigGetter.GameConfig_Booster_GetBoosterAmountPurchase().Value;
                // Shovel boosters fire the in-game signal with type and amount; all other types
                // fire the parameterless booster signal.
                if (_boosterType == BoosterType.SHOVEL || _boosterType == BoosterType.SHOVEL_STRIPE || _boosterType == BoosterType.SHOVEL_AREA)
                {
                    inGameBoosterBoughtSignal.Fire(_boosterType, amount);
                }
                else
                {
                    boosterBoughtSignal.Fire();
                }

                playerBoosterDataMutator.AddBoosterAmount(_boosterData.boosterType, amount, PlayerBoosterSource.PLAYER);

                // Close runs before the reward state is set, so the reward screen is pushed after
                // the loadout state.
                Close(true);

                bookKeepingRewardData.SetRewardTitle("UI-new/modal/notif-IAP-success");
                bookKeepingRewardData.SetRewardViewData(rewardSpriteData.ConvertBoosterToRewardViewData(_boosterData, amount));

                if (_uiEvent != null)
                {
                    _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_Reward);
                }

            }
            else
            {
                // Without enough coins, no coins are spent and the window is not closed; the shop
                // is opened on top of it.
                iapWindowOpenedSignal.Fire(AnalyticsUtility.IAP_GetIAPSourceForBooster(_boosterType));
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.IAP_Shop);

            }
        }
    }

    /// <summary>
    /// The back and close buttons both decline the advice.
    /// </summary>
    void OnBackButtonPressed()
    {
        Close(false);
    }

}
