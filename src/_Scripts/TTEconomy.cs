/*
 * Keeps a client copy of the player's economy state, the item catalog and a PFInventory, and sends
 * economy actions through PFEconomyService. Most public methods build a UniRx query that first
 * waits on TTAuth's login stream, then chains service calls, and finally subscribes to merge the
 * outcome into PlayerInventory before invoking the caller's callback. The error handlers log and
 * report null or -1 to the callback rather than throwing. Start loads the catalog and inventory
 * once. Purchase and coupon paths poll each frame until that inventory exists, then add granted
 * items and currencies onto it locally.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab.ClientModels;
using UniRx;
using Fentaza;
// using Fentaza.Utils;
using Fentaza.IAP;

namespace Fentaza.Economy
{
    public class TTEconomy : Singleton<TTEconomy>
    {
        /// <summary>
        /// Protected, so outside code cannot construct it with new; shared instances are reached
        /// through Singleton&lt;T&gt;.Instance, as this class does for TTAuth and TTAnalytics.
        /// </summary>
        protected TTEconomy() { }

        /// <summary>
        /// IAPListener hands this to UnlockContainerWithIAP, so subscribers receive the granted
        /// inventory, or null when the grant fails.
        /// </summary>
        public System.Action<PFInventory> OnUnlockIAP;

        private PFEconomyService _economyService;

        /// <summary>
        /// Stays null until the first GetPlayerInventory succeeds. BuyContainer and
        /// RedeemContainerCoupon wait for it, and later grants are merged into it rather than
        /// refetched.
        /// </summary>
        public PFInventory PlayerInventory { get; private set; }
        public CatalogItem[] Catalog { get; private set; }

        //= Unity Implementations =//

        void Awake()
        {
            // Unity runs Awake before Start, so the service exists by the time Start issues its
            // first requests.
            _economyService = new PFEconomyService();
        }

        void Start()
        {
            // Neither request waits for the other; each waits only for login, so they may complete
            // in either order.
            GetCatalog();
            GetPlayerInventory();
        }

        void OnEnable()
        {
        }

        void OnDisable()
        {
        }

        //= TTEconomy =//

        public void BuyContainer(string containerId, int priceToPay, string virtualCurrency, Action<PFInventory> callback)
        {
            // Same flow as the overload below, with storeId passed as null to the purchase call.
            BuyContainer(containerId, priceToPay, virtualCurrency, null, callback);
        }

        public void BuyContainer(string containerId, int priceToPay, string virtualCurrency, string storeId, Action<PFInventory> callback)
        {
            // Steps run in order: login, then the first frame where PlayerInventory is non-null
            // (polled through EveryUpdate, with Take(1) ending the polling), then the purchase.
            // The purchase is therefore never sent before the inventory it will be merged into
            // exists.
            var purchaseOrder = (from login in WaitLogin()
                                 from isReady in Observable.EveryUpdate().Where(deltaTime => PlayerInventory != null).Take(1)
                                 from inventory in _economyService.PurchaseItem(containerId, priceToPay, virtualCurrency, storeId)
                                 select inventory);

            // Purchasing only takes the container. A second call unlocks it, and the unlocked
            // contents, not purchasedItems, are what get merged and passed to the callback.
            purchaseOrder.Subscribe(purchasedItems =>
                                    {
                                        _economyService.UnlockContainer(containerId).Subscribe(inventory =>
                                                                                               {
                                                                                                   PlayerInventory.Items.AddRange(inventory.Items);

                                                                                                   //Update any virtual currencies
                                                                                                   foreach (var pair in inventory.VirtualCurrencies)
                                                                                                   {
                                                                                                       // Only currencies the player already holds are
                                                                                                       // incremented; a currency absent from
                                                                                                       // PlayerInventory is not added. Example: holding 100
                                                                                                       // of a currency and unlocking 25 of it leaves 125.
                                                                                                       if (PlayerInventory.VirtualCurrencies.ContainsKey(pair.Key))
                                                                                                           PlayerInventory.VirtualCurrencies[pair.Key] += pair.Value;
                                                                                                   }

                                                                                                   if (callback != null)
                                                                                                       callback(inventory);
                                                                                               });
                                    },
                                    err =>
                                    {
                                        // Covers errors from login, the readiness wait and the
                                        // purchase; the callback then receives null.
                                        Debug.LogError("TTEconomy: Failed at unlocking container " + containerId);
                                        if (callback != null)
                                            callback(null);
                                    });
        }

        public void UnlockContainerWithIAP(IAPReceipt receipt, Action<PFInventory> callback)
        {
            // Only non-debug builds validate with a store. Debug builds, and receipts whose
            // AppStore is neither GooglePlay nor iTunes, leave iapSequence null and drop through
            // to the currency grant below.
            if (!Debug.isDebugBuild)
            {
                System.IObservable<PFInventory> iapSequence = null;

                if (receipt.AppStore == AppStoreType.GooglePlay)
                {
                    // Receipt is a JSON wrapper whose Payload is itself JSON. For Google Play it
                    // is parsed a second time to get the store's json and signature.
                    var receiptDetail = JsonUtility.FromJson<PurchaseReceipt>(receipt.Receipt);
                    var payload = JsonUtility.FromJson<GooglePayloadData>(receiptDetail.Payload);

                    // Price goes out in hundredths, truncated by the int cast: 0.99M becomes 99
                    // and 4.999M becomes 499. The container is unlocked only after validation
                    // emits.
                    iapSequence = (from login in WaitLogin()
                                   from validation in _economyService.ValidateGooglePlayIAP(receipt.CurrencyCode, (int)(receipt.Price * 100M), payload.json, payload.signature)
                                   from newInventory in _economyService.UnlockContainer(receipt.ItemId)
                                   select newInventory);
                }
                else if (receipt.AppStore == AppStoreType.iTunes)
                {
                    // On iOS the Payload string goes to validation as it is, without a second
                    // parse.
                    var receiptDetails = JsonUtility.FromJson<PurchaseReceipt>(receipt.Receipt);

                    iapSequence = (from login in WaitLogin()
                                   from validation in _economyService.ValidateIOSIAP(receipt.CurrencyCode, (int)(receipt.Price * 100M), receiptDetails.Payload)
                                   from newInventory in _economyService.UnlockContainer(receipt.ItemId)
                                   select newInventory);
                }

                if (iapSequence != null)
                {
                    iapSequence.Subscribe(newInventory =>
                                          {
                                              //Update player inventory
                                              PlayerInventory.Items.AddRange(newInventory.Items);
                                              foreach (var pair in newInventory.VirtualCurrencies)
                                              {
                                                  if (PlayerInventory.VirtualCurrencies.ContainsKey(pair.Key))
                                                      PlayerInventory.VirtualCurrencies[pair.Key] += pair.Value;
                                              }

                                              //Dispatch event
                                              Singleton<Analytics.TTAnalytics>.Instance.SendIAPEvent(receipt.AppStore.ToString(), receipt.ItemId, receipt.Price, receipt.CurrencyCode, receipt.TransactionId);

                                              //Notify things is done
                                              if (callback != null)
                                                  callback(newInventory);
                                          },
                                          err =>
                                          {
                                              // Covers failures in login, validation or unlocking.
                                              // The callback gets null and no analytics event is
                                              // sent.
                                              Debug.LogError("TTEconomy: Failed at validating IAP, unlocking " + receipt.ItemId + " failed");
                                              if (callback != null)
                                                  callback(null);
                                          });

                    // Returning here stops the fallback grant below from also running once a store
                    // sequence is subscribed.
                    return;
                }
            }

            // Fallback grant: reload the inventory, then buy the container for 0 of the player's
            // first currency. This still passes through BuyContainer's purchase and unlock steps.
            GetPlayerInventory((inventory) =>
                               {
                                   // A failed reload passes null here, so null, a missing
                                   // dictionary and an empty dictionary all end the same way.
                                   if (inventory == null || inventory.VirtualCurrencies == null || inventory.VirtualCurrencies.Count == 0)
                                   {
                                       Debug.LogError("TTEconomy: You must have at least 1 virtual currency set before making any purchase.");
                                       if (callback != null)
                                           callback(null);

                                       return;
                                   }

                                   // Take(1) picks the first key in the dictionary's enumeration
                                   // order; no ranking decides which currency that is.
                                   inventory.VirtualCurrencies.Keys.ToObservable().Take(1).Subscribe(firstCurrency =>
                                                                                         {
                                                                                             // The event is tagged with TTIAP's DefaultModuleName
                                                                                             // instead of the store name used on the validated
                                                                                             // path.
                                                                                             Singleton<Analytics.TTAnalytics>.Instance.SendIAPEvent(Singleton<TTIAP>.Instance.DefaultModuleName, receipt.ItemId, receipt.Price, receipt.CurrencyCode, receipt.TransactionId);
                                                                                             BuyContainer(receipt.ItemId, 0, firstCurrency, callback);
                                                                                         });
                               });
        }

        public void ConsumeItem(string itemInstanceId, Action<int> callback)
        {
            // Consumes a single unit.
            ConsumeItem(itemInstanceId, 1, callback);
        }

        public void ConsumeItem(string itemInstanceId, int quantity, Action<int> callback)
        {
            // After consuming, the inventory is reloaded before the remaining count is emitted, so
            // PlayerInventory is already refreshed when the callback runs.
            var sequence = (from login in WaitLogin()
                            from remaining in _economyService.ConsumeItem(itemInstanceId, quantity)
                            from inventory in Observable.Create<PFInventory>(observable =>
                                                                             {
                                                                                 GetPlayerInventory((result) =>
                                                                                                    {
                                                                                                        // GetPlayerInventory reports a failed reload as
                                                                                                        // null, and that null is still forwarded, so a
                                                                                                        // failed reload does not hold back the result.
                                                                                                        observable.OnNext(result);
                                                                                                        observable.OnCompleted();
                                                                                                    });

                                                                                 // There is nothing to cancel: disposing the
                                                                                 // subscription does not stop the reload.
                                                                                 return Disposable.Empty;
                                                                             })
                            select remaining);

            // remaining is the count from the consume call; the reloaded inventory is used only
            // for its side effect on PlayerInventory.
            sequence.Subscribe(remaining =>
                               {
                                   if (callback != null)
                                       callback(remaining);
                               },
                               err =>
                               {
                                   // -1 marks failure, which keeps it apart from a valid count of
                                   // 0 left.
                                   Debug.LogError("TTEconomy: Failed at consuming item, please try again next time");
                                   if (callback != null)
                                       callback(-1);
                               });
        }

        public void ModifyCurrency(string currency, int modifier, Action<int> callback)
        {
            var sequence = (from login in WaitLogin()
                            from total in _economyService.ModifyCurrency(currency, modifier)
                            select total);

            sequence.Subscribe(total =>
                               {
                                   // The server total overwrites the local value rather than
                                   // adding modifier to it. The indexer also adds the key if it
                                   // was absent.
                                   PlayerInventory.VirtualCurrencies[currency] = total;

                                   if (callback != null)
                                       callback(total);
                               },
                               err =>
                               {
                                   Debug.LogError("TTEconomy: Failed at modifying currency");
                                   if (callback != null)
                                       callback(-1);
                               });
        }

        public void RedeemContainerCoupon(string couponCode, Action<PFInventory> callback)
        {
            // Only the ItemId of items[0] from the redeemed coupon is unlocked as a container; any
            // further returned items are not unlocked here.
            var sequence = (from login in WaitLogin()
                            from isReady in Observable.EveryUpdate().Where(deltaTime => PlayerInventory != null).Take(1)
                            from items in _economyService.RedeemCoupon(couponCode)
                            from newInventory in _economyService.UnlockContainer(items[0].ItemId)
                            select newInventory);

            sequence.Subscribe(newInventory =>
                               {
                                   //Update player inventory
                                   PlayerInventory.Items.AddRange(newInventory.Items);
                                   foreach (var pair in newInventory.VirtualCurrencies)
                                   {
                                       if (PlayerInventory.VirtualCurrencies.ContainsKey(pair.Key))
                                           PlayerInventory.VirtualCurrencies[pair.Key] += pair.Value;
                                   }

                                   if (callback != null)
                                       callback(newInventory);
                               },
                               err =>
                               {
                                   // Covers login, readiness, redemption and unlock errors; the
                                   // callback gets null and PlayerInventory is left unchanged.
                                   Debug.LogError("TTEconomy: Error in redeeming coupon code " + couponCode);
                                   if (callback != null)
                                       callback(null);
                               });
        }

        //= Helpers =//

        public void GetPlayerInventory(Action<PFInventory> callback = null)
        {
            // Each successful call replaces PlayerInventory as a whole, which also releases any
            // purchase or coupon query waiting for it to be non-null.
            var sequence = (from login in WaitLogin()
                            from inventory in _economyService.GetPlayerInventory()
                            select inventory);

            sequence.Subscribe(inventory =>
                               {
                                   PlayerInventory = inventory;

                                   if (callback != null)
                                       callback(inventory);
                               },
                               err =>
                               {
                                   // On failure PlayerInventory keeps its previous value, which
                                   // may still be null.
                                   Debug.LogError("TTEconomy: Failed at refreshing player inventory");

                                   if (callback != null)
                                       callback(null);
                               });
        }

        public void GetCatalog(Action<CatalogItem[]> callback = null)
        {
            var sequence = (from login in WaitLogin()
                            from catalog in _economyService.GetCatalogItems()
                            select catalog);

            sequence.Subscribe(items =>
                               {
                                   // Catalog is replaced only on success; an error leaves the
                                   // previous array, or null, in place.
                                   Catalog = items;

                                   if (callback != null)
                                       callback(items);
                               },
                               err =>
                               {
                                   Debug.LogError("TTEconomy: Failed at getting existing catalog items");

                                   if (callback != null)
                                       callback(null);
                               });
        }

        //= Helpers =//

        private void IAPListener(IAPReceipt receipt)
        {
            // Forwards the receipt to UnlockContainerWithIAP with OnUnlockIAP as the callback. The
            // signature matches IAPBase.OnPurchase, so this can be attached to it.
            UnlockContainerWithIAP(receipt, OnUnlockIAP);
        }

        private System.IObservable<Auth.IAuthResult> WaitLogin()
        {
            // Each query here starts from this stream, so no service request is made before login
            // emits, and a login error ends in that query's error handler.
            return Singleton<Auth.TTAuth>.Instance.LoginStream();
        }
    }
}
