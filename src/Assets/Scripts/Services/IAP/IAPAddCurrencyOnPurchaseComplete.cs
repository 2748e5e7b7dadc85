/*
 * Grants an IAP prize bundle whenever the sibling IAPButton reports a completed purchase,
 * subscribing only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using Zenject;

namespace Fentaza.Dreamscapes
{
    [RequireComponent(typeof(IAPButton))]
    public class IAPAddCurrencyOnPurchaseComplete : MonoBehaviour 
    {
        [Inject] private IAPPrizeClaimer iapPrizeClaimer;
        /// <summary>
        /// Set in Awake, so SetIAPPrizeData and OnEnable depend on Awake having run.
        /// </summary>
        private IAPButton _iapButton;
        public IAPPrizeData IAPPrizeData;

        private void Awake()
        {
            _iapButton = GetComponent<IAPButton>();
        }

        private void OnEnable()
        {
            _iapButton.onPurchaseComplete.AddListener(OnPurchaseComplete);
        }

        private void OnDisable()
        {
            _iapButton.onPurchaseComplete.RemoveListener(OnPurchaseComplete);
        }

        /// <summary>
        /// The purchased product is ignored; the prize granted is whatever IAPPrizeData holds at
        /// that moment.
        /// </summary>
        private void OnPurchaseComplete(Product product)
        {
           iapPrizeClaimer.ClaimPrize(IAPPrizeData);
        }

        public void SetIAPPrizeData(IAPPrizeData iapPrizeData)
        {
            IAPPrizeData = iapPrizeData;
            _iapButton.productId = iapPrizeData.productId;

            // Toggling enabled makes Unity rerun the button's OnDisable and OnEnable, so its
            // enable-time setup picks up the new productId.
            _iapButton.enabled = false;
            _iapButton.enabled = true;
        }
    }
    
}
