using System;
using System.Collections.Generic;
using UnityEngine;
using Fentaza.Analytics;

namespace Fentaza.IAP
{
	/// <summary>
	/// A class to manage Unity IAP.
	/// </summary>
	public class UIAP : IAPBase
	{
		#region Private Members

		/// <summary>
		/// The file name of the saved purchase history.
		/// </summary>
		const string savedPurchaseFile = "TTIAP-UIAP.dat";

		/// <summary>
		/// A flag to check if the IAP is still initializing.
		/// </summary>
		bool isInitializing = false;

		/// <summary>
		/// The ID of the last purchased item.
		/// </summary>
		string lastItemId;

		/// <summary>
		/// A reference to the restore callback.
		/// </summary>
		private Action<IAPResult, Dictionary<string, IAPReceipt>> restoreCallback;

		/// <summary>
		/// A reference to the list of items waiting for their purchase callbacks.
		/// </summary>
		Dictionary<string, Action<IAPResult, IAPReceipt>> purchaseQueue = new Dictionary<string, Action<IAPResult, IAPReceipt>>();

		#endregion

		/// <summary>
		/// Initializes the IAP.
		/// </summary>
		/// <param name="callback">This is called once the initialization is completed.</param>
		public override void Init(Action<IAPResult, List<IAPPrice>> callback)
		{
			if (!IsInitialized && !isInitializing)
			{
				isInitializing = true;

				// load the saved purchase
				PurchaseHistory = BinarySave<Dictionary<string, IAPReceipt>>.Load(savedPurchaseFile);
				// Start from an empty history when Load returns null.
				if (PurchaseHistory == null)
					PurchaseHistory = new Dictionary<string, IAPReceipt>();
				if (Debug.isDebugBuild)
					Debug.Log("UIAP: Loaded " + PurchaseHistory.Count + " purchased IAP!");
				
				// create the underlying purchasing manager
				_iapService = new UIAPService();
				// Handlers are attached before the service's Init runs, so early completion events
				// are not missed.
				_iapService.onPurchaseComplete += OnPurchaseComplete;
				_iapService.onRestoreComplete += OnRestoreComplete;
				((UIAPService)_iapService).onInit += delegate(IAPResult result, List<IAPPrice> catalog)
				{
					if (result.IsSuccess)
					{
						IsInitialized = true;
						Catalog = catalog;
						
						// validate unity service purchase
						List<string> purchasedIapToRemove = new List<string>();
						// Failing keys are gathered first and removed afterwards, because removing
						// from a Dictionary while enumerating it throws InvalidOperationException.
						foreach(var o in PurchaseHistory)
						{
							// A stored receipt that fails validation is dropped, and the pruned
							// history is written back to disk.
							Exception validateError = ((UIAPService)_iapService).ValidatePurchase(o.Value.Receipt, o.Value.Type);
							if (validateError != null)
								purchasedIapToRemove.Add(o.Key);
						}
						foreach(string iapId in purchasedIapToRemove)
							PurchaseHistory.Remove(iapId);

						// save the purchase history
						BinarySave<Dictionary<string, IAPReceipt>>.Save(PurchaseHistory, savedPurchaseFile);
					}

					if (callback != null)
						callback(result, catalog);

					// This resets only after the callback has run, so a call to Init from inside
					// the callback gets the "pending" error. On failure IsInitialized stays false,
					// so Init can be tried again.
					isInitializing = false;
				};

				((UIAPService)_iapService).Init();
			}
			else 
			{
				if (isInitializing)
				{
					if (callback != null)
						callback(new IAPResult(false, true, new Exception("Another initialization process is still pending.")), null);
				}
				else
				{
					if (callback != null)
						callback(new IAPResult(false, true, new Exception("IAP is already initialized.")), Catalog);
				}
			}
		}

		/// <summary>
		/// Purchases the specified item with the given item ID.
		/// </summary>
		/// <param name="itemId">The IAP item ID..</param>
		/// <param name="callback">The callback once the purchase is completed.</param>
		public override void Purchase(string itemId, Action<IAPResult, IAPReceipt> callback)
		{
			// IsProcessing is shared with Restore, so a pending purchase or restore blocks both.
			if (IsInitialized && !IsProcessing)
			{
				IsProcessing = true;
				// OnPurchaseComplete ends the pending purchase only when the completing receipt
				// matches this ID. Completions for other items are still saved to history.
				lastItemId = itemId;

				// process purchase
				_iapService.Purchase(itemId);
				
				// add purchase callback to the purchase queue so it gets called once the item is purchased
				if (callback != null)
					purchaseQueue.Add(itemId, callback);
			}
			else
			{
				if (IsInitialized)
				{
					if (callback != null)
						callback(new IAPResult(false, false, new Exception("Another purchase is still pending.")), null);
				}
				else
				{
					if (callback != null)
						callback(new IAPResult(false, false, new Exception("Unity IAP must be initialized first.")), null);
				}
			}
		}

		/// <summary>
		/// Restores the purchased IAP.
		/// </summary>
		/// <param name="callback">The callback once the restoration is complete.</param>
		public override void Restore(Action<IAPResult, Dictionary<string, IAPReceipt>> callback)
		{
			if (IsInitialized && !IsProcessing)
			{
				IsProcessing = true;
				restoreCallback = callback;
				// The restore process will call the callback set by OnRestoreComplete event
				_iapService.Restore();
			}
			else
			{
				// Because the flag is shared, a pending purchase also produces this restore
				// message.
				if (IsProcessing)
				{
					if (callback != null)
						callback(new IAPResult(false, false, new Exception("Another restore is still pending.")), null);
				}
				else
				{
					if (callback != null)
						callback(new IAPResult(false, false, new Exception("Unity IAP must be initialized first.")), null);
				}
			}
		}

		/// <summary>
		/// Gets the localized price.
		/// </summary>
		/// <param name="itemId">The IAP item ID.</param>
		/// <param name="callback">The callback.</param>
		public override void GetLocalizedPrice(string itemId, Action<IAPResult, IAPPrice> callback)
		{
			if (IsInitialized)
			{
				// The first catalog entry with a matching ID wins.
				foreach(var p in Catalog)
				{
					if (p.ItemId == itemId)
					{
						if (callback != null)
							callback(new IAPResult(true, false, null), p);
						return;
					}
				}
				if (callback != null)
					callback(new IAPResult(false, false, new Exception("Item not found in the catalog.")), null);
			}
			else
			{
				if (callback != null)
					callback(new IAPResult(false, false, new Exception("Unity IAP must be initialized first.")), null);
			}
		}

		/// <summary>
		/// Occurs when purchase is completed.
		/// </summary>
		/// <param name="result">The IAP result.</param>
		/// <param name="receipt">The receipt.</param>
		private void OnPurchaseComplete(IAPResult result, IAPReceipt receipt)
		{
			// save purchase to history
			if (result.IsSuccess)
			{
				// Only the latest receipt per item ID is kept.
				if (PurchaseHistory.ContainsKey(receipt.ItemId))
					PurchaseHistory[receipt.ItemId] = receipt;
				else
					PurchaseHistory.Add(receipt.ItemId, receipt);

				// save purchase data.
				BinarySave<Dictionary<string, IAPReceipt>>.Save(PurchaseHistory, savedPurchaseFile);
				
				// trigger purchase event
				if (OnPurchase != null)
					OnPurchase(receipt);
			}

			// if this is still processing, check if this is the purchase we are trying to finish.
			if (IsProcessing && receipt.ItemId == lastItemId)
			{
				// if purchase queue has the purchase callback, call it.
				Action<IAPResult, IAPReceipt> onComplete;
				// No entry exists when Purchase got a null callback, but processing still ends
				// below.
				if (purchaseQueue.TryGetValue(lastItemId, out onComplete))
				{
					onComplete(result, receipt);
					
					// remove the callback from the queue and end the purchase process
					purchaseQueue.Remove(lastItemId);
				}

				IsProcessing = false;
				lastItemId = null;
			}
		}

		private void OnRestoreComplete(IAPResult result, List<IAPReceipt> receipts)
		{
			if (restoreCallback != null)
			{
				// The callback gets the whole saved history rather than only the items restored by
				// this call.
				restoreCallback(result, PurchaseHistory);
				// Cleared so that a later restore completion cannot call the same callback again.
				restoreCallback = null;
			}
			IsProcessing = false;
		}
	}
}
