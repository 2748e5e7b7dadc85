/*
 * Fills a starter-pack panel from the first bundle view model the IAP service exposes, showing
 * coin amount, base price, discounted price and discount percent. It wires the buy button and
 * fires the offer-view and window-opened analytics signals each time the panel is enabled. A click
 * starts a purchase. On success the reward is claimed and the UI pops its state. OnEnable and
 * OnDisable add and remove the same stored delegate.
 */
using System;
using UniRx;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using GlobalSignal = Fentaza.Dreamscapes.GlobalSignal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public class StarterPackViewController : MonoBehaviour {
  public Text coinAmountText;
  public Text basePriceText;
  public Text discountedPriceText;
  public Text dicountValueText;
  public Button buyButton;

  [Inject] IAPService _iapService;
  [Inject] UIEvent _uiEvent;
  [Inject] GlobalSignal.IAPOfferSignal iapOfferSignal;
  [Inject] GlobalSignal.IAPWindowOpenedSignal iapWindowOpenedSignal;
  [Inject] IAPPrizeGetter iapPrizeGetter;
  [Inject] PlayerIAPDataMutator playerIapDataMutator;

  IAPShopItemViewModel itemViewModel;
  UnityAction buyButtonAction;

  /// <summary>
  /// Reset to false on every enable and set true only after a successful purchase has been claimed.
  /// </summary>
  bool acceptOffer = false;

  void OnEnable () {
    acceptOffer = false;
    SetItem();
  }

  void OnDisable () {
    UnsetItem();
  }

  /// <summary>
  /// Needs at least one bundle view model, and at least one prize on it, since index 0 is read for
  /// both; the discount string gets a percent sign appended, e.g. "30" becomes "30%".
  /// </summary>
  void SetItem () {
    itemViewModel = _iapService.BundleIapViewModels[0];
    coinAmountText.text = iapPrizeGetter.GetAmount(itemViewModel.IapPrizes[0]).ToString ();
    basePriceText.text = itemViewModel.parentIap.LocalPrice;
    discountedPriceText.text = itemViewModel.LocalPrice;
    dicountValueText.text = string.Format ("{0}%", _iapService.GetDiscountValueString (itemViewModel.parentIap.IapID, itemViewModel.IapID));

    // Kept in a field so UnsetItem removes this exact delegate instance; a new lambda passed to
    // RemoveListener would not match, and listeners would pile up across enable cycles.
    buyButtonAction = () => {
      OnShopItemClicked(itemViewModel);
    };
    buyButton.onClick.AddListener(buyButtonAction);
    iapOfferSignal.Fire (new IAPOfferData (AnalyticsConst.IAPOfferType.OFFER_VIEW, itemViewModel.IapID, string.Empty));
    iapWindowOpenedSignal.Fire(AnalyticsConst.IAPSource.OFFER);
  }

  void UnsetItem () {
    buyButton.onClick.RemoveListener(buyButtonAction);
  }

  void OnShopItemClicked (IAPShopItemViewModel itemViewModel) {
    _iapService.Purchase(itemViewModel.IapID).Subscribe (OnPurchaseComplete, OnPurchaseError);
  }

  /// <summary>
  /// A failed result is only logged and leaves the panel open; success claims by the result's IapID
  /// before popping state.
  /// </summary>
  void OnPurchaseComplete (IAPPurchaseResult result) {
    if (!result.IsSuccess) {
      Debug.LogError ("Error IAP Transaction");
      return;
    }

    _iapService.ClaimIapReward(result.IapID);
    acceptOffer = true;
    _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
  }

  void OnPurchaseError (Exception ex) {
    Debug.LogError ("Error IAP Transaction");
  }
}
