/*
 * Keeps the main header's life, countdown, coin and star labels in sync with the player's reactive
 * state, and switches between the life count and an unlimited-lives icon. Subscriptions made in
 * Start go into one disposable group created in Awake. That group is released in OnDestroy
 * together with the state-change listener. While the Lives state is active, the header stops
 * taking input.
 */
using System;
using Fentaza.Dreamscapes.UI;
using BansheeGz.BGSpline.Components;
using BansheeGz.BGSpline.Components.COMMON;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using Zenject;

namespace Fentaza.Dreamscapes.UI
{
    public class HeaderUIViewController : PrefabBasedMono
    {
        [Header("Life/Health")]
        public Text labelLifeCountdown;
        public Text labelLife;
        public GameObject unlimitedHeartCount;

        [Header("Coin")]
        [Space(10)]
        public Text labelCoin;

        [Header("Star/Dust")]
        [Space(10)]
        public Text labelStar;

        CompositeDisposable disposables;

        [Inject] private LifeSystem _lifeSystem;
        [Inject] private PlayerStateData playerStateData;
        [Inject] private BookKeepingPlayerData bookKeepingPlayerData;
        [Inject] private ChangeStateSignal changeStateSignal;

        private CanvasGroup canvasGroup;

        /// <summary>
        /// Looked up in this object or its children on first access and cached afterwards. If none
        /// is found, the lookup is repeated on the next access.
        /// </summary>
        public CanvasGroup CanvasGroup
        {
            get
            {
                if (canvasGroup == null)
                {
                    canvasGroup = GetComponentInChildren<CanvasGroup>();
                }

                return canvasGroup;
            }
        }

        #region Reset
        public override void Reset()
        {

        }
        #endregion
        /// <summary>
        /// The group has to exist before Start adds its subscriptions to it.
        /// </summary>
        void Awake()
        {
            disposables = new CompositeDisposable();
           
        }
        void Start()
        {
            _lifeSystem.TimeUntilRegenString().SubscribeToText(labelLifeCountdown).AddTo(disposables);
            playerStateData.life.SubscribeToText(labelLife).AddTo(disposables);
            playerStateData.coin.SubscribeToText(labelCoin).AddTo(disposables);
            playerStateData.star.SubscribeToText(labelStar).AddTo(disposables);
            // Each change of the unlimited-life time re-runs UpdateView, which is what toggles the
            // life label against the unlimited icon.
            playerStateData.unlimitedLifeRemainingTime.Subscribe((remainingTime) =>
            {
                UpdateView();
            }).AddTo(disposables);

            // Only in the scene named 04-Environment is the header's own Canvas component switched
            // on here.
            if (SceneManager.GetActiveScene().name == "04-Environment")
            {
                var headerCanvas = GetComponent<Canvas>();
                if (headerCanvas != null)
                {
                    headerCanvas.enabled = true;
                }
            }

            UpdateView();

            changeStateSignal.Listen(OnChangeState);
        }

        private void OnChangeState(EnumButtonBehavior enumButton, EnumState enumState)
        {
            CanvasGroup.interactable = enumState != EnumState.Lives;
        }

        void OnDestroy()
        {
            changeStateSignal.Unlisten(OnChangeState);
            disposables.Dispose();
        }

        /// <summary>
        /// Writes every label from the current values in one pass, so the view is right even before
        /// any subscription emits. The life label and the unlimited icon are shown one at a time,
        /// never together.
        /// </summary>
        void UpdateView()
        {
            labelLifeCountdown.text = _lifeSystem.TimeUntilRegenString().Value;
            labelLife.text = playerStateData.life.Value.ToString();

            bool isUnlimited = bookKeepingPlayerData.IsPlayerLifeUnlimited;

            labelLife.gameObject.SetActive(!isUnlimited);
            unlimitedHeartCount.SetActive(isUnlimited);

            labelCoin.text = playerStateData.coin.Value.ToString();
            labelStar.text = playerStateData.star.Value.ToString();
        }
    }
}
