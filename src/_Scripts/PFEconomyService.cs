// Economy service kept locally (no server): currencies and items in memory, no container or coupon contents, receipts never validated.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UniRx;

namespace Fentaza.Economy
{
    /// <summary>
    /// All state lives in the one inventory this object owns, so each instance starts empty with
    /// its own balances. Each method changes that state when it is called, not when its observable
    /// is subscribed, and answers with an observable that already holds the result or error.
    /// </summary>
    public class PFEconomyService
    {
        private readonly PFInventory inventory = new PFInventory();
        /// <summary>
        /// Instance ids count up from 1 with each purchase and are never reused by this object.
        /// </summary>
        private int nextInstanceId = 1;

        public IObservable<PFInventory> GetPlayerInventory()
        {
            // The snapshot has its own list and dictionary, but its Items are the same objects as
            // in the live inventory, so changes to an Item show through.
            return Observable.Return(Copy(inventory));
        }

        public IObservable<CatalogItem[]> GetCatalogItems()
        {
            return Observable.Return(new CatalogItem[0]);
        }

        public IObservable<List<PFInventory.Item>> PurchaseItem(string itemId, int price, string virtualCurrency, string storeId)
        {
            int balance;
            // A null currency is looked up under the empty key, which normally gives a balance of
            // 0. Example: balance 100 and price 30 pass the check and leave 70; a price equal to
            // the balance leaves 0.
            inventory.VirtualCurrencies.TryGetValue(virtualCurrency ?? string.Empty, out balance);
            if (price > balance)
            {
                return Observable.Throw<List<PFInventory.Item>>(new InvalidOperationException("Insufficient " + virtualCurrency + " to buy " + itemId));
            }
            if (virtualCurrency != null)
            {
                inventory.VirtualCurrencies[virtualCurrency] = balance - price;
            }
            var item = NewItem(itemId);
            inventory.Items.Add(item);
            return Observable.Return(new List<PFInventory.Item> { item });
        }

        /// <summary>Opens a container; containers have no configured contents locally, so nothing is granted.</summary>
        public IObservable<PFInventory> UnlockContainer(string containerId)
        {
            // This removes every instance with that item id, not just one.
            inventory.Items.RemoveAll(x => x.ItemId == containerId);
            return Observable.Return(new PFInventory());
        }

        public IObservable<int> ConsumeItem(string itemInstanceId, int quantity)
        {
            var item = inventory.Items.Find(x => x.ItemInstanceId == itemInstanceId);
            if (item == null)
            {
                return Observable.Throw<int>(new InvalidOperationException("No item instance " + itemInstanceId));
            }
            // Example: 1 use left and quantity 3 gives Math.Max(0, -2) = 0, so the item is removed
            // and 0 is returned.
            item.RemainingUses = Math.Max(0, item.RemainingUses - quantity);
            if (item.RemainingUses == 0)
            {
                inventory.Items.Remove(item);
            }
            return Observable.Return(item.RemainingUses);
        }

        public IObservable<int> ModifyCurrency(string currency, int modifier)
        {
            int balance;
            // A currency not yet present counts as 0. Example: 50 plus -80 is -30, which is
            // rejected and leaves the stored 50 unchanged.
            inventory.VirtualCurrencies.TryGetValue(currency, out balance);
            balance += modifier;
            if (balance < 0)
            {
                return Observable.Throw<int>(new InvalidOperationException("Insufficient " + currency));
            }
            inventory.VirtualCurrencies[currency] = balance;
            return Observable.Return(balance);
        }

        public IObservable<List<PFInventory.Item>> RedeemCoupon(string couponCode)
        {
            return Observable.Throw<List<PFInventory.Item>>(new InvalidOperationException("Unknown coupon " + couponCode));
        }

        public IObservable<Unit> ValidateGooglePlayIAP(string currencyCode, int purchasePrice, string receiptJson, string signature)
        {
            return Observable.Throw<Unit>(new InvalidOperationException("Store receipts cannot be validated: no billing service"));
        }

        public IObservable<Unit> ValidateIOSIAP(string currencyCode, int purchasePrice, string receiptData)
        {
            return Observable.Throw<Unit>(new InvalidOperationException("Store receipts cannot be validated: no billing service"));
        }

        private PFInventory.Item NewItem(string itemId)
        {
            // The post-increment gives the first item "1" and then advances the counter.
            return new PFInventory.Item { ItemId = itemId, ItemInstanceId = (nextInstanceId++).ToString(), RemainingUses = 1 };
        }

        private static PFInventory Copy(PFInventory source)
        {
            var copy = new PFInventory();
            copy.Items.AddRange(source.Items);
            foreach (var pair in source.VirtualCurrencies)
            {
                copy.VirtualCurrencies[pair.Key] = pair.Value;
            }
            return copy;
        }
    }
}
