/*
 * Chooses which offer to present and records what happens to it. InitSystem loads and sorts the
 * local offer database. Initialize subscribes to the IAP offer signal, whose view, purchase and
 * rejection events update the lists that later condition checks read. On its first call,
 * GetActiveOffer restores the saved active offer; it then prefers that offer, then a valid online
 * offer, and only after the local cooldown picks the first local offer whose conditions all hold.
 * InitSystem, and AddOnlineOffers if an online offer is to be restored, need to run before the
 * first GetActiveOffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;
using UnityEngine;
using UnityEngine.Purchasing;
using UniRx;
using Zenject;

public class SegmentedOfferSystem : IInitializable, System.IDisposable
{
    [Inject] private SegmentedOfferStore store;
    [Inject] private PlayerIAPData playerIapData;
    [Inject] private ISegmentedOfferDataAdapter dataAdapter;
    [Inject] private ConditionEvaluator conditionEvaluator;
    [Inject] private IAPOfferSignal iapOfferSignal;
    
    /// <summary>
    /// Guards the one-time restore of the saved active offer in GetActiveOffer.
    /// </summary>
    private bool isInitialized;

    /// <summary>
    /// Loading is synchronous; the observable only signals completion.
    /// </summary>
    public IObservable<Unit> InitSystem()
    {
        LoadOfferBundles();

        return Observable.ReturnUnit();
    }

    public void Initialize()
    {
        SubscribeToEvents();
    }

    public void Dispose()
    {
        UnsubscribeFromEvents();
    }

    #region Public Methods

        public OfferBundle GetActiveOffer()
        {     
            if(!isInitialized)
            {
                InternalInit();
            }
            
            //Get first previous active offer if any
            if (dataAdapter.HasActiveOffer)
            {
                // Reached only when HasActiveOffer passed; that getter itself rejects and clears
                // an expired active offer, which lets selection continue below.
                return store.activeOfferBundle;
            }
            
            //Get first online offer if any
            if (dataAdapter.HasOnlineOffer)
            {
                // Setting the property also saves the online offer's ID as the active one.
                store.activeOfferBundle = store.onlineOfferBundle;
                return store.activeOfferBundle;
            }
            
            //Local Offer minimum 23 hrs
            if (!dataAdapter.CanShowLocalOffer)
            {
                // The cooldown is checked only after the active and online offers, so it never
                // blocks them.
                return null;
            }
            
            //Check sorted local offer
            for (int i = 0; i < store.localOfferBundlesDB.Count; i++)
            {
                // The list is ascending by priority, so the first offer whose conditions pass
                // wins; null is returned when none pass.
                var offerBundle = store.localOfferBundlesDB[i];

                if (CheckLocalOfferConditions(offerBundle))
                {
                    store.activeOfferBundle = offerBundle;
                    return offerBundle;
                }
            }
            
            return null;
        }
        
        public void AddOnlineOffers(Announcement announcement)
        {
            // Replaces any earlier online offer; the store keeps only one.
            store.onlineOfferBundle = OfferBundle.CreateOnlineOffer(announcement);
        }

        /// <summary>
        /// Expects a JSON array, and each element becomes a local offer.
        /// </summary>
        public List<OfferBundle> DeserializeLocalOfferFromJson(string json)
        {
            var toReturnList = new List<OfferBundle>();
            var localOfferJObject = JToken.Parse(json);

            for (int i = 0; i < localOfferJObject.Count(); i++)
            {
                toReturnList.Add(OfferBundle.CreateLocalOffer(localOfferJObject[i]));
            }
            return toReturnList;
        }

    #endregion
    
    #region Private Methods

        #region Events

            private void SubscribeToEvents()
            {
                iapOfferSignal.Listen(HandleIapOfferEvent);
            }

            private void UnsubscribeFromEvents()
            {
                iapOfferSignal.Unlisten(HandleIapOfferEvent);
            }
            
            /// <summary>
            /// Each case uses the current active offer's ID, not data carried by the event.
            /// </summary>
            private void HandleIapOfferEvent(IAPOfferData iapOfferData)
            {
                switch (iapOfferData.iapOfferType)
                {
                    case AnalyticsConst.IAPOfferType.OFFER_VIEW:
                        OnOfferShown(store.activeOfferBundle.ID);
                        break;
                    
                    case AnalyticsConst.IAPOfferType.OFFER_TAKEN:
                        OnOfferBought(store.activeOfferBundle.ID);
                        break;
                    
                    case AnalyticsConst.IAPOfferType.OFFER_REJECTED:
                        OnOfferRejected(store.activeOfferBundle.ID);
                        break;
                }
            }

            private void OnOfferShown(string showedOfferId)
            {
                store.showedOffers.Add(showedOfferId);
            }

            /// <summary>
            /// ResetRejectedOffers runs while the offer is still active, before ResetActiveOffer
            /// clears it.
            /// </summary>
            private void OnOfferBought(string boughtOfferId)
            {
                store.boughtOffers.Add(boughtOfferId);
                ResetRejectedOffers(boughtOfferId);
                store.ResetActiveOffer();
            }

            /// <summary>
            /// A rejected ID then fails DONT_SHOW_IF_REJECTED until a bought offer lists it in
            /// resetRejectedOffers.
            /// </summary>
            private void OnOfferRejected(string rejectedOfferId)
            {
                store.rejectedOffers.Add(rejectedOfferId);
            }

        #endregion

        private void InternalInit()
        {
            LoadSavedActiveOffer(); //load previous cached active offer
            isInitialized = true;
        }

        private void LoadOfferBundles()
        {
            var offerDBJson = Resources.Load<TextAsset>("Global Settings/segmentedOfferDB").text;
            var offerBundles = DeserializeLocalOfferFromJson(offerDBJson);
            
            // OrderBy is stable, so offers with equal priority keep their JSON order.
            store.localOfferBundlesDB = offerBundles
                .OrderBy(e => e.priority)
                .ToList();
        }

        /// <summary>
        /// The saved ID is resolved through GetOfferBundleFromDatabase; if no bundle has it, the
        /// property is set to null, which also clears the saved ID. Example: a saved online offer
        /// ID is lost this way if AddOnlineOffers has not run yet.
        /// </summary>
        private void LoadSavedActiveOffer()
        {
            if (playerIapData.activeOfferBundleId == string.Empty) return;
            
            store.activeOfferBundle = GetOfferBundleFromDatabase(playerIapData.activeOfferBundleId);
        }

        /// <summary>
        /// Every condition must pass, and each one is evaluated even after a failure; an empty list
        /// passes.
        /// </summary>
        private bool CheckLocalOfferConditions(OfferBundle offer)
        {
            var toReturnValue = true;
            for (int i = 0; i < offer.conditions.Count; i++)
            {
                var condition = offer.conditions[i];
                var evaluateResult = conditionEvaluator.Evaluate(condition, offer);
                toReturnValue = toReturnValue && evaluateResult;
            }

            return toReturnValue;
        }

        /// <summary>
        /// Removes every occurrence of each listed ID, so repeated rejections are cleared too; a
        /// bought ID that matches no bundle leaves the list unchanged.
        /// </summary>
        private void ResetRejectedOffers(string boughtOfferId)
        {
            var selectedOffer = GetOfferBundleFromDatabase(boughtOfferId);
            if(selectedOffer == null)
                return;
            
            for (int i = 0; i < selectedOffer.resetRejectedOffers.Count; i++)
            {
                store.rejectedOffers.RemoveAll(item => item == selectedOffer.resetRejectedOffers[i]);
            }
        }

        /// <summary>
        /// Looks in the active offer, then the online offer, then the local database, and returns
        /// null if none matches.
        /// </summary>
        private OfferBundle GetOfferBundleFromDatabase(string offerId)
        {
            OfferBundle toReturnValue = null;
            if (store.activeOfferBundle != null && store.activeOfferBundle.ID == offerId)
            {
                toReturnValue = store.activeOfferBundle;
            }
            else if (store.onlineOfferBundle != null && store.onlineOfferBundle.ID == offerId)
            {
                toReturnValue = store.onlineOfferBundle;
            }
            else
            {
                toReturnValue = store.localOfferBundlesDB.Find(item => item.ID == offerId);
            }

            return toReturnValue;
        }


        #endregion
}
