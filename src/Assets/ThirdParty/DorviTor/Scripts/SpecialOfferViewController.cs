/*
 * Drives the special-offer popup from the reactive current-offer value in the bookkeeping data.
 * While the popup is enabled, each new value cancels any pending image load and the running timer,
 * marks the offer as shown, and fills in price and image: downloaded for online offers, loaded
 * from resources for local ones. It then fires the window-opened signal and starts a per-frame
 * countdown. Buy checks date and count, shows a blocker modal and runs a purchase under a
 * configured timeout. Close and a successful purchase both clear the current offer and pop the UI
 * state.
 */
using UnityEngine;
// using UniRx.Async;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using GlobalSignal = Fentaza.Dreamscapes.GlobalSignal;
using Zenject;
using static GameConst;
using AnalyticsConst = Fentaza.Dreamscapes.AnalyticsConst;

[RequireComponent(typeof(SpecialOfferView))]
public class SpecialOfferViewController : MonoBehaviour
{
	[Inject] UIEvent _uiEvent;
	[Inject] IAPService _iapService;
	[Inject] PlayerIAPDataMutator playerIAPDataMutator;
	[Inject] BookKeepingLoadData bookKeepingLoadData;
	[Inject] BookKeepingRewardData bookKeepingRewardData;
	[Inject] RewardSpriteData rewardSpriteData;
	[Inject] AssetLoader assetLoader;
	[Inject] RewardClaimerSystem rewardClaimerSystem;
	[Inject] PlayerDataManager playerDataManager;
	[Inject] GlobalSignal.IAPWindowOpenedSignal iapWindowOpenedSignal;
	[Inject] GlobalSignal.IAPOfferSignal iapOfferSignal;
	[Inject] GameConfigGetter gameConfigGetter;

	SpecialOfferView _specialOfferView;
	
	/// <summary>
	/// Holds the current-offer subscription; Clear in OnDisable disposes it but keeps the container
	/// usable, so OnEnable can add a new subscription on each enable.
	/// </summary>
	CompositeDisposable disposables;
	
	/// <summary>
	/// Non-null only while a download is in flight; the load's completion callback resets it.
	/// </summary>
	IDisposable disposableLoadImage;
  OfferBundle offerBundle;
	IEnumerator coroutineTimer;
	
	void Awake()
	{
		_specialOfferView = GetComponent<SpecialOfferView>();
		disposables = new CompositeDisposable();
	}
	void OnEnable()
	{
		_specialOfferView.OnBuyButtonClicked += HandleOnBuyButtonClicked;
		_specialOfferView.OnCloseButtonClicked += HandleOnCloseButtonClicked;
		// A UniRx ReactiveProperty pushes its current value on subscribe, so the view fills at
		// once on enable.
		bookKeepingLoadData.currentIAPOffer.Subscribe(offerBundle => HandleCurrentIapOfferChanged(offerBundle)).AddTo(disposables);
	}

	void OnDisable()
	{
		_specialOfferView.OnBuyButtonClicked -= HandleOnBuyButtonClicked;
		_specialOfferView.OnCloseButtonClicked -= HandleOnCloseButtonClicked;
		
		disposables.Clear();
	}
	
	void OnDestroy()
	{
		StopTimerCoroutine();
	}
	
	/// <summary>
	/// The previous load and timer are cancelled first, so a late download or an old countdown
	/// cannot overwrite the new offer.
	/// </summary>
	void HandleCurrentIapOfferChanged(OfferBundle currentOfferBundle)
	{
		if (disposableLoadImage != null)
		{
			disposableLoadImage.Dispose();
			disposableLoadImage = null;
		}
		
		StopTimerCoroutine();
		
		if (currentOfferBundle == null)
		{
			_specialOfferView.ResetTimerText();
		}
		else
		{
			// This runs before the type switch, so offers of unmatched types are still recorded as
			// shown.
			playerIAPDataMutator.IapOfferBundle_OnIapShownToPlayer(currentOfferBundle, false);

			switch (currentOfferBundle.offerBundleType)
			{
				case OfferBundleTypes.ONLINE:
					SetOnlineIapOffer(currentOfferBundle);
					break;
				case OfferBundleTypes.LOCAL:
					SetLocalIapOffer(currentOfferBundle);
					break;
				default:
					break;
			}
			
			iapWindowOpenedSignal.Fire(AnalyticsConst.IAPSource.OFFER);

			coroutineTimer = Coroutine_RefreshTimer();
			// The micro-coroutine advances once per frame on the main-thread dispatcher.
			MainThreadDispatcher.StartUpdateMicroCoroutine(coroutineTimer);
		}
	}
	
	void SetOnlineIapOffer(OfferBundle offerBundle)
	{
    this.offerBundle = offerBundle;
		
		_specialOfferView.SetOfferLocalizedPrice(_iapService.GetLocalizedPriceFromIAPCatalog(offerBundle.iapID));
		
		// Progress drives the loading fill and success swaps in the texture. An error is only
		// logged and leaves the placeholders visible.
		disposableLoadImage = assetLoader.LoadResourceWWW(offerBundle.imagePath,
			30f,
			(progress) =>
			{
				_specialOfferView.SetProgress(progress);
			},
			(WWW www) =>
			{
				Debug.Log("Special Offer Sprite Loaded");
				_specialOfferView.SetOfferTexture(www.texture);
			},
			(WWWError obj) =>
			{
				Debug.LogError("Special Offer Error : " + obj.message);
			},
			() =>
			{
				disposableLoadImage = null;
				Debug.Log("Special Offer Load Complete");
			}
		);
	}
	
	void SetLocalIapOffer(OfferBundle offerBundle)
	{
    this.offerBundle = offerBundle;

		Sprite iconTexture = offerBundle.LoadLocalOfferBundleBannerSpriteFromResources();
		_specialOfferView.SetOfferLocalizedPrice(_iapService.GetLocalizedPriceFromIAPCatalog(offerBundle.iapID));
		// Applied at once, so no load handle is kept.
		_specialOfferView.SetOfferTexture(iconTexture.texture);
	}
	
	void HandleOnBuyButtonClicked()
	{
		if (bookKeepingLoadData.currentIAPOffer != null)
		{
			var IsValidDate = playerIAPDataMutator.IapOfferBundle_CheckIsIapDateStillValid(bookKeepingLoadData.currentIAPOffer.Value);
			var isValidCount = playerIAPDataMutator.IsBuyIAPCountValid(bookKeepingLoadData.currentIAPOffer.Value);

			// Both checks must pass; for example, a valid date with an exhausted buy count shows
			// the failed modal.
			if (IsValidDate && isValidCount)
			{
				string offerBundleId = bookKeepingLoadData.GetCurrentIAPOfferBundleId();
				if (IsValidDate)
				{
					_uiEvent.ShowModal(EnumState.Transition_BlockerModal);

					// The configured duration is cast to int, e.g. 12.7 becomes 12 seconds; on
					// expiry a TimeoutException reaches OnPurchaseError.
					_iapService.Purchase(offerBundleId)
						.Timeout(TimeSpan.FromSeconds((int)gameConfigGetter.GameConfig_Misc_GetTimeOutOperationDuration().Value))
						.Subscribe(OnPurchaseComplete, OnPurchaseError);
				}
				else
				{
					_uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-IAP-failed"));
				}
			}
			else
			{
				_uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-IAP-failed"));
			}
		}
	}
	
	void HandleOnCloseButtonClicked()
	{
		playerDataManager.SavePlayerIAPData();

		// Reads offerBundle and currentIAPOffer.Value, so both must be set before close is
		// pressed.
		iapOfferSignal.Fire(new IAPOfferData(AnalyticsConst.IAPOfferType.OFFER_IGNORED, offerBundle.iapID, bookKeepingLoadData.currentIAPOffer.Value.ID));

		CloseWindow();
	}
	
	/// <summary>
	/// Failure shows the failed modal and returns without recording anything. On success, the
	/// analytics and records read currentIAPOffer.Value before CloseWindow clears it, so moving
	/// them below the close would dereference null. The rewards come from the cached offerBundle
	/// field, which survives the close.
	/// </summary>
	void OnPurchaseComplete(IAPPurchaseResult result)
	{
		if (!result.IsSuccess)
		{
			if (_uiEvent != null)
			{
				_uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-IAP-failed"));
			}
			
			return;
		}
		
		iapOfferSignal.Fire(new IAPOfferData(AnalyticsConst.IAPOfferType.OFFER_TAKEN, offerBundle.iapID, bookKeepingLoadData.currentIAPOffer.Value.ID));

		playerIAPDataMutator.AddPlayerIapTransactionSum(result.CurrencyCode, (float)result.Price);
		playerIAPDataMutator.AddPlayerTotalIapTransactionCount();
    playerIAPDataMutator.RecordIapOfferTransaction(bookKeepingLoadData.currentIAPOffer.Value);

    var rewards = offerBundle.rewards;
    rewardClaimerSystem.ClaimRewardList(rewards);

    bookKeepingLoadData.RevalidateIAPWidget(bookKeepingLoadData.currentIAPOffer.Value);
    CloseWindow();
			
		var rewardTitle = "UI-new/modal/notif-IAP-success";

		var viewDatas = rewardSpriteData.ConvertRewardsToRewardViewDatas(offerBundle.rewards.Cast<IRewardData>().ToList());
		bookKeepingRewardData.SetRewardTitle(rewardTitle);
		bookKeepingRewardData.SetRewardViewData(viewDatas);
		
		
		playerDataManager.SavePlayerIAPData();

		// The reward screen goes on first and the success modal opens over it.
		_uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_Reward);
		_uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-IAP-success"));
	}
	
	void OnPurchaseError(Exception ex)
	{
		if (_uiEvent != null)
		{
			Debug.Log("Exception ex " + ex.GetType());
			// A timeout gets the no-connection modal; any other error gets the generic failure
			// modal.
			if (ex is TimeoutException)
			{
				_uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-no-connection"));
			}
			else
			{
				_uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-IAP-failed"));
			}
			
		}
		
		Debug.LogError("Error IAP Transaction");
	}
	
	void CloseWindow()
	{
		bookKeepingLoadData.SetCurrentIapOffer(null);
		_uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
	}

	/// <summary>
	/// Loops while time remains, re-reading the current offer each frame and breaking when it
	/// becomes null. The final refresh at zero disables the buy button. An offer already expired at
	/// start never refreshes the view.
	/// </summary>
	IEnumerator Coroutine_RefreshTimer()
	{
		var offer = bookKeepingLoadData.currentIAPOffer.Value;
		if (offer != null)
		{
			var remainingTimeSpan = playerIAPDataMutator.IapOfferBundle_GetRemainingTimeSpan(offer);
			while (remainingTimeSpan.TotalSeconds > 0)
			{
				if (bookKeepingLoadData.currentIAPOffer.Value != null)
				{
					remainingTimeSpan = playerIAPDataMutator.IapOfferBundle_GetRemainingTimeSpan(bookKeepingLoadData.currentIAPOffer.Value);
					_specialOfferView.RefreshTimer(remainingTimeSpan);
				}
				else
				{
					break;
				}
				
				yield return null;
			}
		}
		
		coroutineTimer = null;
	}

	void StopTimerCoroutine()
	{
		if (coroutineTimer != null)
		{
			StopCoroutine(coroutineTimer);
			coroutineTimer = null;
		}
	}
}
