/*
 * Shows an offer to buy a booster pack for coins and completes the purchase. One of the two
 * SetBooster overloads must run first: they fill in the icon, amount label and cost, enable the
 * buy button only if the player has enough coins, and record which close path to take.
 * ClickBuyButton takes the coins, grants the configured booster amount and then calls Close. Close
 * hides the panel or the loadout canvas, runs and clears the close listeners, and resets the
 * gameplay modal state and back-button handlers when that optional manager is present.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Zenject;
using Fentaza.Dreamscapes;

public class PanelNotEnoughBooster : MonoBehaviour {

	// ==================== EXTERNAL DEPENDENCIES ========================//
	[Inject] GameConfigGetter gameConfigGetter;
	[Inject] CanvasLoadoutBooster _canvasLoadoutBooster;
	// ===================================================================//

	[InjectOptional] GameplayUIStateManager _gameplayUIStateManager;
	[Inject] PlayerStateDataMutator playerStateDataMutator;
	[Inject] PlayerBoosterDataMutator playerBoosterDataMutator;

	// ======================= PRIVATE VARIABLE ==========================//
	Fentaza.Dreamscapes.BoosterData _boosterData;
	BoosterType _boosterType;
	/// <summary>
	/// Coin price shown on the button and charged by ClickBuyButton.
	/// </summary>
	int cost;
	/// <summary>
	/// Picks the Close path: true returns to panelBoosterContainer, false closes the whole loadout
	/// canvas.
	/// </summary>
	bool fromLoadout;
	// ===================================================================//

	// ======================= PUBLIC VARIABLE ===========================//
	public Image boosterImage;
	public Text textAmountBooster;
	public Button buttonBuy;
	public Text textCost;

	public GameObject panelBoosterContainer;
	public UnityEvent eventOnClose;
	// ===================================================================//

	private void Reset() {
		// Wires the UI references by child names when the component is reset in the editor, so
		// those children must exist with these exact paths.
		boosterImage = transform.Find("Booster Icon").GetComponent<Image>();
		textAmountBooster = transform.Find("Text Amount").GetComponent<Text>();
		buttonBuy = transform.Find("Button Buy").GetComponent<Button>();
		textCost = transform.Find("Button Buy/Text Cost").GetComponent<Text>();
	}

	public void SetBooster(Fentaza.Dreamscapes.BoosterData boosterData, UnityAction onCloseEvent = null) {
		_boosterData = boosterData;
		_boosterType = boosterData.boosterType;
		boosterImage.sprite = _boosterData.boosterIcon;
		textAmountBooster.text = "X " + gameConfigGetter.GameConfig_Booster_GetBoosterAmountPurchase().Value;

		// If the type matches none of these six branches, cost keeps its value from an earlier
		// call, or 0 on first use.
		if (_boosterData.boosterType == BoosterType.SHOVEL) {
			cost = (int) gameConfigGetter.GameConfig_Booster_GetShovelCoinCost().Value;
		}
		else if (_boosterData.boosterType == BoosterType.SHOVEL_STRIPE) {
			cost = (int) gameConfigGetter.GameConfig_Booster_GetShovelStripeCoinCost().Value;
		}
		else if (_boosterData.boosterType == BoosterType.SHOVEL_AREA) {
			cost = (int) gameConfigGetter.GameConfig_Booster_GetShovelAreaCoinCost().Value;
		}
		else if (_boosterData.boosterType == BoosterType.STRIPE_AREA) {
			cost = (int) gameConfigGetter.GameConfig_Booster_GetBooster1CoinCost().Value;
		}
		else if (_boosterData.boosterType == BoosterType.DOUBLE_STRIPE) {
			cost = (int) gameConfigGetter.GameConfig_Booster_GetBooster2CoinCost().Value;
		}
		else if (_boosterData.boosterType == BoosterType.DOUBLE_FLYING) {
			cost = (int) gameConfigGetter.GameConfig_Booster_GetBooster3CoinCost().Value;
		}

		textCost.text = cost.ToString();
		// With too few coins the button stays disabled, so ClickBuyButton cannot be reached from
		// it.
		buttonBuy.interactable = playerStateDataMutator.IsCoinEnough(cost);

		fromLoadout = true;
		// Listeners pile up across calls until Close invokes and clears them.
		if (onCloseEvent != null) {
			eventOnClose.AddListener(onCloseEvent);
		}

		if (_gameplayUIStateManager != null) {
			_gameplayUIStateManager.OnBackButtonEvent.AddListener(OnBackButtonPressed);
		}
	}

	public void SetBooster(Sprite boosterSprite, int cost, BoosterType boosterType, UnityAction onCloseEvent = null) {
		this.cost = cost;
		_boosterType = boosterType;
		boosterImage.sprite = boosterSprite;
		textAmountBooster.text = "X " + gameConfigGetter.GameConfig_Booster_GetBoosterAmountPurchase().Value;
		textCost.text = cost.ToString();
		buttonBuy.interactable = playerStateDataMutator.IsCoinEnough(cost);

		fromLoadout = false;
		if (eventOnClose != null && onCloseEvent != null) {
			eventOnClose.AddListener(onCloseEvent);
		}

		if (_gameplayUIStateManager != null) {
			// Clears existing back-button handlers so that only this panel's Close answers the
			// back button; the other overload adds without clearing.
			_gameplayUIStateManager.OnBackButtonEvent.RemoveAllListeners();
			_gameplayUIStateManager.OnBackButtonEvent.AddListener(OnBackButtonPressed);
		}
	}

	public void Close() {
		if (fromLoadout) {
			panelBoosterContainer.SetActive(true);
			gameObject.SetActive(false);
		}
		else {
			_canvasLoadoutBooster.Close();
		}

		if (eventOnClose != null) {
			eventOnClose.Invoke();
			// Invoking before clearing runs each callback once, and none of them carries over to
			// the next SetBooster.
			eventOnClose.RemoveAllListeners();
		}
		
		if (_gameplayUIStateManager != null) {
			_gameplayUIStateManager.currentModal = GameModal.NONE;
			_gameplayUIStateManager.OnBackButtonEvent.RemoveAllListeners();
		}
	}

	public void ClickBuyButton() {
		//Substract Gold
		playerStateDataMutator.UseCoin(cost);
		// Grants the same configured amount that the "X n" label shows, cast to int, after the
		// coin cost is taken.
		playerBoosterDataMutator.AddBoosterAmount(_boosterType, (int)gameConfigGetter.GameConfig_Booster_GetBoosterAmountPurchase().Value, PlayerBoosterSource.PLAYER);
		Close();
	}

	void OnBackButtonPressed() {
		Close();
	}

}
