/*
 * Runs the modal offered when the player has too few of a booster. SetBooster fills in the icon,
 * the localized advice text and the coin cost for the booster type, records whether the modal came
 * from the loadout, and hooks up an optional close callback and the back button. Buying with
 * enough coins spends them, sets up the reward notification, fires the shovel or general
 * booster-bought signal, and adds the boosters to the inventory. It then marks the booster on in
 * the loadout canvas, closes, and opens the reward state. With too few coins it fires the
 * IAP-opened signal and opens the shop state.
 */
using UnityEngine;
using UnityEngine.UI;
using Fentaza.Dreamscapes.UI;
using Fentaza.Dreamscapes.GlobalSignal;
using Zenject;
using Fentaza.Dreamscapes;
using Spine.Unity;
using Spine;
using UnityEngine.Events;

public class GUIPanelNotEnoughBooster : PrefabBasedMono
{
    [Inject]
    private GameConfigGetter gameConfigGetter;

    /// <summary>
    /// These injections are optional. The loadout canvas is looked up under the parent in Start
    /// when it is not injected. The state manager is null-checked before each use, and the UI event
    /// is null-checked in ClickBuyButton.
    /// </summary>
    [Inject(Optional = true)]
    private CanvasGUILoadoutBooster _canvasLoadoutBooster;

    [Inject(Optional = true)]
    private GameplayUIStateManager _gameplayUIStateManager;

    [Inject(Optional = true)]
    private UIEvent uIEvent;

    [Inject]
    private RewardSpriteData rewardSpriteData;

    [Inject]
    private InGameBoosterBoughtSignal shovelBoughtSignal;

    [Inject]
    private BoosterBoughtSignal boosterBoughtSignal;

    [Inject]
    private IAPWindowOpenedSignal iapWindowOpenedSignal;

    [Inject]
    private PlayerStateDataMutator playerStateDataMutator;

    private BoosterData _boosterData;

    [Inject]
    private PlayerBoosterDataMutator playerBoosterDataMutator;

    [Inject]
    private BookKeepingRewardData bookKeepingRewardData;

    private BoosterType _boosterType;
    /// <summary>
    /// The coin price is set by SetBooster. A booster type missing from its chain keeps the
    /// previous value, or 0 if SetBooster has never run.
    /// </summary>
    int cost;
    private bool fromLoadout;

    public Image boosterImage;
    public Text adviceText;
    public Button buttonBuy;
    public Button buttonClose;
    public Text textCost;
    public UnityEvent eventOnClose;

    public override void Reset()
    {

    }

    private void OnEnable()
    {
        buttonBuy.onClick.AddListener(ClickBuyButton);
        buttonClose.onClick.AddListener(Close);
    }

    private void Start()
    {
        if (_canvasLoadoutBooster == null)
        {
            // Searches the parent's children for the canvas. ClickBuyButton calls SetBoosterOn on
            // it without a null check.
            _canvasLoadoutBooster = transform.parent.GetComponentInChildren<CanvasGUILoadoutBooster>();
        }
    }

    private void OnDisable()
    {
        buttonBuy.onClick.RemoveListener(ClickBuyButton);
        buttonClose.onClick.RemoveListener(Close);
    }

    public void SetBooster(
        BoosterData boosterData,
        bool fromLoadout,
        UnityAction onCloseEvent = null)
    {
        _boosterData = boosterData;
        _boosterType = boosterData.boosterType;
        boosterImage.sprite = _boosterData.boosterIcon;

        // The advice is a localized template filled with the configured purchase amount and the
        // localized booster name.
        string buyAdvice = string.Format(LocalizationWrapper.GetTranslation("UI-new/more_hammer/window/advice", false), gameConfigGetter.GameConfig_Booster_GetBoosterAmountPurchase().Value, LocalizationWrapper.GetTranslation("Boosters/booster/" + boosterData.name, true));
        adviceText.text = buyAdvice;

        if (_boosterData.boosterType == BoosterType.SHOVEL)
        {
            cost = (int)gameConfigGetter.GameConfig_Booster_GetShovelCoinCost().Value;
        }
        else if (_boosterData.boosterType == BoosterType.SHOVEL_STRIPE)
        {
            cost = (int)gameConfigGetter.GameConfig_Booster_GetShovelStripeCoinCost().Value;
        }
        else if (_boosterData.boosterType == BoosterType.SHOVEL_AREA)
        {
            cost = (int)gameConfigGetter.GameConfig_Booster_GetShovelAreaCoinCost().Value;
        }
        else if (_boosterData.boosterType == BoosterType.STRIPE_AREA)
        {
            cost = (int)gameConfigGetter.GameConfig_Booster_GetBooster1CoinCost().Value;
        }
        else if (_boosterData.boosterType == BoosterType.HORIZONTAL_STRIPED)
        {
            cost = (int)gameConfigGetter.GameConfig_Booster_GetBooster2CoinCost().Value;
        }
        else if (_boosterData.boosterType == BoosterType.DOUBLE_FLYING)
        {
            cost = (int)gameConfigGetter.GameConfig_Booster_GetBooster3CoinCost().Value;
        }

        textCost.text = cost.ToString();

        buttonBuy.interactable = true;

        this.fromLoadout = fromLoadout;

        // Callbacks collect on eventOnClose across calls until Close invokes and clears them.
        if (onCloseEvent != null)
        {
            eventOnClose.AddListener(onCloseEvent);
        }

        // Registers the back button to close the modal. Close removes every listener on that
        // event, not only this one.
        if(_gameplayUIStateManager != null)
        {
            _gameplayUIStateManager.OnBackButtonEvent.AddListener(OnBackButtonPressed);
        }
    }

    public void Close()
    {
        // The UI state is popped only when the panel was opened from the loadout.
        if (fromLoadout)
        {
            uIEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
        }
        
        if (eventOnClose != null)
        {
            eventOnClose.Invoke();
            eventOnClose.RemoveAllListeners();
        }

        if (_gameplayUIStateManager != null)
        {
            _gameplayUIStateManager.currentModal = GameModal.NONE;
            _gameplayUIStateManager.OnBackButtonEvent.RemoveAllListeners();
        }
    }

    public void ClickBuyButton()
    {
        //check if coin is enough
        if (playerStateDataMutator.IsCoinEnough(cost))
        {
            //proceed
            playerStateDataMutator.UseCoin(cost, AnalyticsUtility.Booster_GetCoinUsageBooster(_boosterType));

            // The amount per purchase comes from the same config value shown in the advice text.
            // With a cost of 300 and an amount of 3, 300 coins buy 3 boosters.
            int amount = (int)gameConfigGetter.GameConfig_Booster_GetBoosterAmountPurchase().Value;

            bookKeepingRewardData.SetRewardTitle("UI-new/modal/notif-IAP-success");
            bookKeepingRewardData.SetRewardViewData(rewardSpriteData.ConvertBoosterToRewardViewData(_boosterData, amount));

            // The three shovel types announce the purchase with their type and amount; every other
            // type fires the parameterless booster signal.
            if (_boosterType == BoosterType.SHOVEL
                || _boosterType == BoosterType.SHOVEL_STRIPE
                || _boosterType == BoosterType.SHOVEL_AREA)
            {
                shovelBoughtSignal.Fire(_boosterType, amount);
            }
            else
            {
                boosterBoughtSignal.Fire();
            }

            //add the booster to inventory
            playerBoosterDataMutator.AddBoosterAmount(_boosterData.boosterType, amount, PlayerBoosterSource.PLAYER);

            //close the modal
            _canvasLoadoutBooster.SetBoosterOn(_boosterType);

            // Close runs before the reward state is opened, so on the loadout path the pop happens
            // first and the reward state is entered after it.
            Close();

            if(uIEvent != null)
                uIEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_Reward);
        }
        else
        {
            //open shop state
            iapWindowOpenedSignal.Fire(AnalyticsUtility.IAP_GetIAPSourceForBooster(_boosterType));

            // The shop opens without closing this modal, so its close callbacks and back-button
            // hook stay registered.
            if (uIEvent != null)
                uIEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.IAP_Shop);
        }
    }

    private void OnBackButtonPressed()
    {
        Close();
    }

}
