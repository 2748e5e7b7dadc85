/*
 * Builds and runs an in-app purchase coin shop window. On enable it clears placeholder children,
 * creates one item view per configured product id in a normal set and a "more" set, binds the coin
 * text, and shows a bonus banner from the IAP coin multiplier. Events from the sibling
 * UIWindowBehaviour drive staggered show and hide animations, and the show-more button swaps the
 * normal set for the more set. Clicking an item starts a purchase through IAPService, and its
 * result or error callback records the spend, opens a reward or notice state, and re-enables the
 * back button. OnDisable releases what OnEnable built, so each enable rebuilds the shop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
// using IxrotraExtensions;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
// using Fentaza.Dreamscapes.UI.Components;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class IAPShopWindowViewController : PrefabBasedMono {
    [Inject]
    private DiContainer _container;
    [Inject]
    private PlayerStateData playerStateData;
    [Inject]
    private IAPPrizeGetter iapPrizeGetter;
    [Inject]
    private IAPService iapService;
    [Inject]
    private RewardSpriteData rewardSpriteData;
    [Inject]
    private BookKeepingRewardData bookKeepingRewardData;
    [Inject]
    private BookKeepingUiData bookKeepingUiData;
    [Inject (Optional = true)]
    private UIEvent _uiEvent;
    [Inject]
    private MultiplierSystem multiplierSystem;
    [Inject]
    private PlayerIAPDataMutator playerIAPDataMutator;
    [Inject]
    private GameConfigGetter gameConfigGetter;

    public Text textCoin;
    public Button buttonShowMore;
    public Button buttonClose;

    public GameObject coinShopItemPrefab;
    public GameObject coinShopItemLongPrefab;

    [Header ("Normal View")]
    public GameObject normalContainer;
    public Transform coinShopItemParentNormal;
    public Transform coinShopItemLongParentNormal;
    public GameObject moreLayoutElement;
    public Animator animatorMoreButton;
    public ScrollRect scrollRectNormal;

    [Header ("More View")]
    public GameObject moreContainer;
    public Transform coinShopItemParentMore;
    public Transform coinShopItemLongParentMore;
    public ScrollRect scrollRectMore;

    [Header ("Special Bonus Percent")]
    public GameObject specialBanner;
    public GameObject panelImageNormal;
    public GameObject panelImageSpecial;
    public Text textBonusPercentage;

    [Header ("Animation")]
    public float showAnimationDelay = 0.05f;
    public float hideAnimationDelay = 0.01f;

    /// <summary>
    /// Items are appended bundles first, then standard items. The animation coroutine walks this
    /// order forward when showing and backward when hiding.
    /// </summary>
    private List<CoinShopViewController> coinShopItemsNormal = new List<CoinShopViewController> ();
    private List<CoinShopViewController> coinShopItemsMore = new List<CoinShopViewController> ();
    /// <summary>
    /// Prizes of the purchase in flight, kept so OnPurchaseComplete can build the reward view.
    /// Every purchase callback path resets it to null.
    /// </summary>
    private IAPPrize[] selectedIAPPrizes;

    /// <summary>
    /// Holds the coin text subscription. It is created in Awake because OnEnable, which adds to it,
    /// runs after Awake.
    /// </summary>
    private CompositeDisposable disposables;

    private UIWindowBehaviour windowBehaviour;
    private Coroutine coroutineAnimationShowNormal;
    private Coroutine coroutineAnimationShowMore;
    /// <summary>
    /// Set when the more set replaces the normal set. It is reset only when the window becomes
    /// active again, so OnClose knows which set to hide.
    /// </summary>
    private bool isMoreShown;
    public override void Reset () {

    }

    private void Awake () {
        disposables = new CompositeDisposable ();
        windowBehaviour = GetComponent<UIWindowBehaviour> ();
    }

    private void OnEnable () {
        playerStateData.coin.SubscribeToText (textCoin).AddTo (disposables);

        windowBehaviour.OnWindowActive_Evt += WindowBehaviour_OnWindowActive_Evt;
        windowBehaviour.OnWindowBeforeInactive_Evt += WindowBehaviour_OnWindowBeforeInactive_Evt;

        buttonShowMore.onClick.AddListener (OnButtonShowMoreClicked);
        buttonClose.onClick.AddListener (OnButtonCloseClicked);

        // Clearing must come before populating, otherwise design-time placeholder children would
        // sit beside the generated items. Destroy is deferred to the end of the frame, so removing
        // children while iterating the transform is fine.
        CleanPlaceholderCoinLayoutElements ();
        PopulateCoinShopItems ();

        SetupBonus ();
    }

    private void OnDisable () {
        disposables.Clear ();
        windowBehaviour.OnWindowActive_Evt -= WindowBehaviour_OnWindowActive_Evt;
        windowBehaviour.OnWindowBeforeInactive_Evt -= WindowBehaviour_OnWindowBeforeInactive_Evt;

        buttonShowMore.onClick.RemoveListener (OnButtonShowMoreClicked);
        buttonClose.onClick.RemoveListener (OnButtonCloseClicked);

        // Unsubscribes the click handler and empties both lists so the next OnEnable starts from
        // zero. Any child objects left under the four parents are destroyed by
        // CleanPlaceholderCoinLayoutElements on that next enable.
        CleanupCoinShopItemsClick ();
    }

    private void CleanPlaceholderCoinLayoutElements () {
        foreach (Transform item in coinShopItemLongParentNormal.transform) {
            GameObject.Destroy (item.gameObject);
        }

        foreach (Transform item in coinShopItemParentNormal.transform) {
            // The show-more layout element lives among the normal standard items and is the one
            // child kept.
            if (!item.gameObject.Equals (moreLayoutElement))
                GameObject.Destroy (item.gameObject);
        }

        foreach (Transform item in coinShopItemLongParentMore.transform) {
            GameObject.Destroy (item.gameObject);
        }

        foreach (Transform item in coinShopItemParentMore.transform) {
            GameObject.Destroy (item.gameObject);
        }
    }

    private void PopulateCoinShopItems () {
        List<IAPShopItemViewModel> coinShopItemViewModels = iapService.IapShopItemViewModels;
        // If the service has no view models yet, no items are built and both sets stay empty.
        if (coinShopItemViewModels != null) {
            List<IAPPrizeData> bundlePackageNormal = iapService.GetIAPPrizeDataFromNames (gameConfigGetter.GameConfig_IAP_GetNormalViewBundleIds (), true);
            for (int i = 0; i < bundlePackageNormal.Count; i++) {
                // A configured id with no matching view model (IapID equal to productId) is
                // skipped, so a set can hold fewer items than ids.
                var template = coinShopItemViewModels.Find (x => x.IapID.Equals (bundlePackageNormal[i].productId));
                if (template != null) {
                    coinShopItemsNormal.Add (InstantiateIapShopItemViewController (template, coinShopItemLongPrefab, coinShopItemLongParentNormal));
                }
            }

            List<IAPPrizeData> bundlePackageMore = iapService.GetIAPPrizeDataFromNames (gameConfigGetter.GameConfig_IAP_GetMoreViewBundleIds (), true);
            for (int i = 0; i < bundlePackageMore.Count; i++) {
                var template = coinShopItemViewModels.Find (x => x.IapID.Equals (bundlePackageMore[i].productId));
                if (template != null) {
                    coinShopItemsMore.Add (InstantiateIapShopItemViewController (template, coinShopItemLongPrefab, coinShopItemLongParentMore));
                }
            }
        }

        if (coinShopItemViewModels != null) {
            List<IAPPrizeData> standardPackageNormal = iapService.GetIAPPrizeDataFromNames (gameConfigGetter.GameConfig_IAP_GetNormalViewStandardIds (), true);

            for (int i = 0; i < standardPackageNormal.Count; i++) {
                var template = coinShopItemViewModels.Find (x => x.IapID.Equals (standardPackageNormal[i].productId));
                if (template != null) {
                    coinShopItemsNormal.Add (InstantiateIapShopItemViewController (template, coinShopItemPrefab, coinShopItemParentNormal));
                }
            }

            List<IAPPrizeData> standardPackageMore = iapService.GetIAPPrizeDataFromNames (gameConfigGetter.GameConfig_IAP_GetMoreViewStandardIds (), true);
            for (int i = 0; i < standardPackageMore.Count; i++) {
                var template = coinShopItemViewModels.Find (x => x.IapID.Equals (standardPackageMore[i].productId));
                if (template != null) {
                    coinShopItemsMore.Add (InstantiateIapShopItemViewController (template, coinShopItemPrefab, coinShopItemParentMore));
                }
            }

            if (moreLayoutElement != null) {
                // Moved after the standard items just added, so the show-more element always ends
                // the normal grid.
                moreLayoutElement.transform.SetAsLastSibling ();
            }
        }
    }

    private void SetupBonus () {
        // The multiplier is scaled to a whole percent and truncated toward zero. For example,
        // 0.155 becomes 15.5 and then 15, while 0.009 becomes 0 and shows the normal panel.
        int percentage = (int) ((float) multiplierSystem.GetMultiplier (MultiplierTargetKey.IAP_COIN, true) * 100);

        if (textBonusPercentage != null) {
            textBonusPercentage.text = percentage.ToString ();
        }

        bool special = (percentage > 0);

        if (specialBanner != null) {
            specialBanner.SetActive (special);
        }

        if (panelImageNormal != null) {
            panelImageNormal.SetActive (!special);
        }

        if (panelImageSpecial != null) {
            panelImageSpecial.SetActive (special);
        }
    }

    private void CleanupCoinShopItemsClick () {
        int countCoinShopItemsNormal = coinShopItemsNormal.Count;
        for (int i = 0; i < countCoinShopItemsNormal; i++) {
            coinShopItemsNormal[i].OnClickedEvent -= OnShopItemClicked;
            Destroy (coinShopItemsNormal[i]);
        }
        coinShopItemsNormal.Clear ();

        int countCoinShopItemsMore = coinShopItemsMore.Count;
        for (int i = 0; i < countCoinShopItemsMore; i++) {
            coinShopItemsMore[i].OnClickedEvent -= OnShopItemClicked;
            Destroy (coinShopItemsMore[i]);
        }
        coinShopItemsMore.Clear ();
    }

    private void WindowBehaviour_OnWindowBeforeInactive_Evt () {
        OnClose ();
    }

    /// <summary>
    /// Every activation restarts at the normal set, scrolled to the start, and replays the show
    /// animation.
    /// </summary>
    private void WindowBehaviour_OnWindowActive_Evt () {
        scrollRectNormal.horizontalNormalizedPosition = 0;
        scrollRectMore.horizontalNormalizedPosition = 0;

        normalContainer.SetActive (true);
        moreContainer.SetActive (false);
        isMoreShown = false;
        AnimateShowNormal (true);
    }

    /*! Section: Event handler
     */
    private void OnShopItemClicked (CoinShopViewController clickedCoinShopItem) {
        if (Debug.isDebugBuild) {
            Debug.Log ("Purchase " + clickedCoinShopItem.IapID);
        }

        // The back button stays off until one of the purchase callbacks turns it back on. All
        // three exit paths in OnPurchaseComplete and OnPurchaseError do this.
        bookKeepingUiData.IsBackButtonEnabled = false;

        _uiEvent.ShowModal (EnumState.Transition_BlockerModal);
        // Stored before Purchase is subscribed, because the completion callback reads it.
        selectedIAPPrizes = clickedCoinShopItem.IapPrizes;
        iapService.Purchase (clickedCoinShopItem.IapID).Subscribe (OnPurchaseComplete, OnPurchaseError);

    }

    private void OnPurchaseComplete (IAPPurchaseResult result) {
        // A failed result is handled like an error: a failure modal is shown and no reward is
        // claimed.
        if (!result.IsSuccess) {
            if (_uiEvent != null) {
                _uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct ("notif-IAP-failed"));
            }
            Debug.LogError ("Error IAP Transaction");
            selectedIAPPrizes = null;
            bookKeepingUiData.IsBackButtonEnabled = true;
            return;
        }

        if (_uiEvent != null) {
            // The spend, the transaction count and the reward view data are recorded before
            // switching to the reward state, so that state finds its title and data ready. This
            // block runs only when a UIEvent was injected.
            playerIAPDataMutator.AddPlayerIapTransactionSum (result.CurrencyCode, (float) result.Price);
            playerIAPDataMutator.AddPlayerTotalIapTransactionCount ();
            bookKeepingRewardData.SetRewardTitle ("UI-new/modal/notif-IAP-success");
            bookKeepingRewardData.SetRewardViewData (rewardSpriteData.ConvertIAPPrizeToRewardViewData (selectedIAPPrizes, iapPrizeGetter));
            _uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.MainMenu_Reward);
        }

        // Claiming runs on every successful result, whether or not a UIEvent is present.
        iapService.ClaimIapReward (result.IapID);
        selectedIAPPrizes = null;

        bookKeepingUiData.IsBackButtonEnabled = true;
    }

    private void OnPurchaseError (Exception ex) {
        if (_uiEvent != null) {
            // A timeout gets the no-connection notice. Any other exception gets the generic
            // purchase-failed notice.
            if (ex is TimeoutException) {
                _uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct ("notif-no-connection"));
            } else {
                _uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct ("notif-IAP-failed"));
            }
        }

        Debug.LogError ("Error IAP Transaction");
        selectedIAPPrizes = null;

        bookKeepingUiData.IsBackButtonEnabled = true;
    }

    private void OnButtonShowMoreClicked () {
        if (isMoreShown) {
            return;
        }

        // Set before the animation starts so repeated clicks during the hide are ignored. The
        // container swap happens only after the normal items finish hiding.
        isMoreShown = true;
        AnimateShowNormal (false, () => {
            normalContainer.SetActive (false);
            moreContainer.SetActive (true);
            AnimateShowMore (true);
        });
    }

    private void OnButtonCloseClicked () {
        _uiEvent.TriggerChangeActiveState (EnumButtonBehavior.PopState);
    }

    /*! Section: Support methods
     */
    private CoinShopViewController InstantiateIapShopItemViewController (IAPShopItemViewModel viewModel, GameObject prefab, Transform parent) {
        CoinShopViewController iapItemViewController = _container.InstantiatePrefabForComponent<CoinShopViewController> (prefab);
        iapItemViewController.transform.SetParent (parent, false);
        iapItemViewController.Setup (viewModel);
        iapItemViewController.OnClickedEvent += OnShopItemClicked;
        return iapItemViewController;
    }

    /*! Section: Animation support
     */

    private IEnumerator Coroutine_AnimateLayoutElements (bool show, List<CoinShopViewController> coinShopItems, Action onFinished) {
        int itemCount = coinShopItems.Count;

        for (int i = 0; i < itemCount; i++) {
            // All items are put in their start pose first, so none show a stale state while they
            // wait for their staggered turn.
            coinShopItems[i].PrepareForAnimate (show);
        }

        // When showing, the more button is hidden until every item has appeared. When hiding, it
        // stays active so it can play its exit trigger.
        animatorMoreButton.gameObject.SetActive (!show);

        WaitForSecondsRealtime waitDelay = null;
        if (show) {
            // WaitForSecondsRealtime ignores Time.timeScale. The wait follows every item,
            // including the last, so six items at 0.05 take about 0.3 seconds before the more
            // button enters.
            waitDelay = new WaitForSecondsRealtime (showAnimationDelay);
            for (int i = 0; i < itemCount; i++) {
                coinShopItems[i].AnimateShow (show);
                yield return waitDelay;
            }

            if (animatorMoreButton != null) {
                animatorMoreButton.gameObject.SetActive (true);
                animatorMoreButton.SetTrigger (CoinShopViewController.ANIMATE_KEY_TRIGGER_ENTER);
            }

        } else {
            if (animatorMoreButton != null) {
                animatorMoreButton.SetTrigger (CoinShopViewController.ANIMATE_KEY_TRIGGER_EXIT);
            }

            waitDelay = new WaitForSecondsRealtime (hideAnimationDelay);
            for (int i = itemCount - 1; i >= 0; i--) {
                coinShopItems[i].AnimateShow (show);
                // With a zero hide delay all items get their hide call in the same frame, with no
                // waits between them.
                if (hideAnimationDelay > 0) {
                    yield return waitDelay;
                }
            }

        }

        // Reached only if the coroutine is not stopped first. StopCoroutineAnimation cancels a run
        // before this point, so its callback, such as the show-more container swap, never fires.
        onFinished.SafeInvokeCallback ();

        yield return null;
    }

    private void OnClose () {
        if (!isMoreShown) {
            AnimateShowNormal (false);
        } else {
            AnimateShowMore (false);
        }
    }

    private void StopCoroutineAnimation () {
        // Only one animation runs at a time. Starting either set stops both handles and clears
        // them.
        if (coroutineAnimationShowNormal != null) {
            StopCoroutine (coroutineAnimationShowNormal);
            coroutineAnimationShowNormal = null;
        }

        if (coroutineAnimationShowMore != null) {
            StopCoroutine (coroutineAnimationShowMore);
            coroutineAnimationShowMore = null;
        }
    }

    private void AnimateShowNormal (bool show, Action onFinish = null) {
        StopCoroutineAnimation ();
        coroutineAnimationShowNormal = StartCoroutine (Coroutine_AnimateLayoutElements (show, coinShopItemsNormal, () => {
            // The handle is cleared before onFinish runs, so a chained AnimateShowMore inside
            // onFinish does not stop the coroutine that is invoking it.
            coroutineAnimationShowNormal = null;
            onFinish.SafeInvokeCallback ();
        }));
    }

    private void AnimateShowMore (bool show, Action onFinish = null) {
        StopCoroutineAnimation ();
        coroutineAnimationShowMore = StartCoroutine (Coroutine_AnimateLayoutElements (show, coinShopItemsMore, () => {
            // Cleared for the same reason as the normal handle, keeping both handles null whenever
            // no animation is running.
            coroutineAnimationShowMore = null;
            onFinish.SafeInvokeCallback ();
        }));
    }
}
