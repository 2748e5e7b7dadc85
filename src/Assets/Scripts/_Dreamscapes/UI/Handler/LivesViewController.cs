/*
 * Drives the lives panel. It shows the life count and the regeneration countdown, and toggles
 * buttons and info texts depending on whether lives are full or unlimited. It also buys a refill
 * with coins and opens the ask/send lives window. Everything is wired in OnEnable and unwired in
 * OnDisable. The reactive subscriptions are collected in one CompositeDisposable, which is cleared
 * rather than disposed so it can be reused on the next enable. Ask and send share one path that
 * fetches the full social data only while hasFetchedSocialData is false.
 */
using System;
using Fentaza.Auth;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;

namespace Fentaza.Dreamscapes.UI
{
    public class LivesViewController : PrefabBasedMono
    {
        public GameObject timeToNextLife;

        public Button buyButton;
        public Button askLifeButton;
        public Button sendLifeButton;
        
        public Text buyPriceText;
        public Text lifeCountdownLabel;
        public Text lifeAmountLabel;

        public Text textInfoAskSendLives;
        public Text textInfoFullLives;
        public Text textInfoUnlimitedLives;

        public Image imageUnlimitedIcon;

        /// <summary>
        /// Read on each enable and used for both the label and the coin check, so the shown price
        /// and the charged price match within one enable.
        /// </summary>
        private int buyPrice;

        private CompositeDisposable disposables;

        [Inject]
        private LifeSystem _lifeSystem;
        [Inject]
        private GameConfigGetter gameConfigGetter;
        [Inject]
        private RewardSpriteData rewardSpriteData;
        [Inject]
        private UIEvent _uiEvent;
        [Inject]
        private SocialService _socialService;
        [Inject]
        private GlobalSignal.IAPWindowOpenedSignal iapWindowOpenedSignal;
        [Inject]
        private PlayerStateData playerStateData;
        [Inject]
        private PlayerStateDataMutator playerStateDataMutator;
        [Inject]
        private BookKeepingPlayerData bookKeepingPlayerData;
        [Inject]
        private BookKeepingRewardData bookKeepingRewardData;
        [Inject]
        private BookKeepingSocialData bookKeepingSocialData;

        public override void Reset()
        {
            
        }
        
        private void Awake()
        {
            disposables = new CompositeDisposable();
        }
        
        private void OnEnable()
        {
            // The countdown label follows the life system's stream until the disposables are
            // cleared.
            _lifeSystem.TimeUntilRegenString().SubscribeToText(lifeCountdownLabel).AddTo(disposables);

            // This is only the initial visibility; RefreshUI later sets the same button from the
            // bookkeeping flags whenever life or unlimited time changes.
            buyButton.gameObject.SetActive(_lifeSystem.CurrentLife().Value < _lifeSystem.LifeAmountMax());
            
            buyPrice = gameConfigGetter.GameConfig_Misc_GetCoinForReplenishLife().Value;
            buyPriceText.text = buyPrice.ToString();
            // OnLoginE is static, so the handler must be removed in OnDisable or the disabled
            // panel would go on receiving login events.
            TTAuth.OnLoginE += OnFacebookLogin;

            playerStateData.life.Subscribe(obj => RefreshUI()).AddTo(disposables);
            playerStateData.unlimitedLifeRemainingTime.Subscribe(obj => RefreshUI()).AddTo(disposables);
            
            // Ask and send appear only while a Facebook login is active, and OnFacebookLogin
            // re-checks this after each login event.
            askLifeButton.gameObject.SetActive(TTAuth.Instance.IsFacebookLoggedIn);
            sendLifeButton.gameObject.SetActive(TTAuth.Instance.IsFacebookLoggedIn);

            buyButton.onClick.AddListener(HandleOnBuyButtonClicked);

            askLifeButton.onClick.AddListener(HandleOnAskLife);
            sendLifeButton.onClick.AddListener(HandleOnSendLife);
        }

        private void OnDisable()
        {
            disposables.Clear();
            buyButton.onClick.RemoveListener(HandleOnBuyButtonClicked);
            askLifeButton.onClick.RemoveListener(HandleOnAskLife);
            sendLifeButton.onClick.RemoveListener(HandleOnSendLife);
            TTAuth.OnLoginE -= OnFacebookLogin;
        }
        
        private void OnFacebookLogin()
        {
            askLifeButton.gameObject.SetActive(TTAuth.Instance.IsFacebookLoggedIn);
            sendLifeButton.gameObject.SetActive(TTAuth.Instance.IsFacebookLoggedIn);
        }
        
        private void RefreshUI()
        {
            // There are three display cases: unlimited shows its text and icon and hides the
            // countdown and buy button; full but limited shows the full-lives text; otherwise the
            // countdown and buy button show.
            bool isMax = bookKeepingPlayerData.IsPlayerLifeMaximum;
            bool isUnlimited = bookKeepingPlayerData.IsPlayerLifeUnlimited;
            
            timeToNextLife.SetActive(!isMax && !isUnlimited);
            buyButton.gameObject.SetActive(!isMax && !isUnlimited);
            lifeAmountLabel.text = playerStateData.life.Value.ToString();
            
            // The ask/send info text is hidden in every case.
            textInfoAskSendLives.gameObject.SetActive(false);
            textInfoFullLives.gameObject.SetActive(isMax && !isUnlimited);
            textInfoUnlimitedLives.gameObject.SetActive(isUnlimited);
            imageUnlimitedIcon.gameObject.SetActive(isUnlimited);
        }
        
        private void HandleOnBuyButtonClicked()
        {
            if (playerStateDataMutator.IsCoinEnough(buyPrice))
            {
                // Coins are spent before any life is added.
                playerStateDataMutator.UseCoin(buyPrice, AnalyticsConst.CoinUsageGoal.REPLENISH_LIFE);

                // The refill is the gap to the maximum: with a maximum of 5 and 2 current lives
                // the player gets 3. It is computed before IncreaseLife, so the reward view shows
                // the same count that is added.
                int replenishLifeCount = _lifeSystem.LifeAmountMax() - (int)_lifeSystem.CurrentLife().Value;
                
                bookKeepingRewardData.SetRewardTitle("UI-new/modal/notif-IAP-success");
                bookKeepingRewardData.SetRewardViewData(rewardSpriteData.GetRewardViewData(IAPPrizeType.LIFE, replenishLifeCount));
                _lifeSystem.IncreaseLife(replenishLifeCount);

                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_Reward);
            }
            else
            {
                // When coins are short, the IAP signal is fired with the replenish-life source
                // before switching to the shop.
                iapWindowOpenedSignal.Fire(AnalyticsConst.IAPSource.REPLENISH_LIFE);
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.IAP_Shop);
            }
        }
        
        private void HandleOnAskLife()
        {
            bookKeepingSocialData.currentAskLifeWindowState = BookKeepingSocialData.AskLifeWindowState.ASK_LIFE;
            
            GoToAskSendLivesWindow();
        }

        private void HandleOnSendLife()
        {
            bookKeepingSocialData.currentAskLifeWindowState = BookKeepingSocialData.AskLifeWindowState.SEND_LIFE;
            
            GoToAskSendLivesWindow();
        }

        private void GoToAskSendLivesWindow()
        {
            // The blocker modal stays up while data loads, and it is closed here only on failure,
            // because success moves on to the lives window.
            _uiEvent.ShowModal(EnumState.Transition_BlockerModal);

            IObservable<Unit> fetchSocialData;
            // Two different fetch chains are built depending on whether social data has already
            // been fetched.
            if (!bookKeepingSocialData.hasFetchedSocialData)
            {
                // The first time, the chain fetches friends, player social data, friend scores and
                // new requests one after another, each starting when the previous one emits. It
                // then refreshes the send lists if the day changed. Only that last result is
                // passed on.
                fetchSocialData = _socialService.FetchFriendData()
                .SelectMany(fetchFriendsRes => _socialService.FetchPlayerSocialData(),
                    (fetchFriendsRes, fetchSocialPlayerDataRes) => new
                    {
                        fetchFriendsRes,
                        fetchSocialPlayerDataRes
                    })
                .SelectMany(a => _socialService.FetchFriendScores(), (a, fetchScoresRes) => new
                {
                    a,
                    fetchScoresRes
                })
                .SelectMany(a => _socialService.FetchNewRequests(),(a, fetchRequestsRes) => new
                {
                    a,
                    fetchRequestsRes
                })
                .SelectMany(a => _socialService.RefreshSendEventListsIfDayChanged(), (a, refreshSendEventListsRes) => refreshSendEventListsRes);
            }
            else
            {
                // Once the data has been fetched, only the day-change refresh runs, and its result
                // passes through unchanged.
                fetchSocialData = _socialService.RefreshSendEventListsIfDayChanged()
                .Select(refreshSendEventListsRes => refreshSendEventListsRes);
            }
            
            fetchSocialData.Subscribe(res =>
            {
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Lives_AskSendLives);
            }, ex =>
            {
                _uiEvent.CloseModal();
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-no-connection"));
            });
        }
    }
}
