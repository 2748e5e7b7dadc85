using System;
using System.Collections.Generic;
using UnityEngine;
using Fentaza.Analytics;

namespace Fentaza.IAP
{
	/// <summary>
	/// A manager for handling in-app purchases in Fentaza projects.
	/// </summary>
	/// <example>
	/// To purchase an item:
	/// 
	/// <code>
	/// TTIAP.Instance.Purchase(itemId, delegate(IAPResult result, IAPReceipt receipt)
	/// {
	/// 	Debug.Log(result.IsSuccess ? "Purchase successful!" : "Purchase failed.");
	/// });
	/// </code>
	/// 
	/// To get the localized price of an item:
	/// 
	/// <code>
	/// TTIAP.Instance.GetLocalizedPrice(itemId, delegate(IAPResult result, IAPPrice price)
	/// {
	/// 	Debug.Log(price != null ? ("The local price string: " + price.LocalPriceString) : "Item not available");
	/// });
	/// </code>
	/// 
	/// To get all the purchased items:
	/// 
	/// <code>
	/// IAPReceipt[] receipts = TTIAP.Instance.PurchaseHistory;
	/// foreach(var r in receipts)
	/// {
	///		Debug.Log("Item purchased! Item ID: " + r.ItemId);
	/// }
	/// </code>
	/// 
	/// <para>
	///  To get the catalog of all the IAP items which was downloaded from Unity services during initialization (Unity IAP only):
	/// </para>
	/// 
	/// <code>
	/// IAPPrice[] prices = TTIAP.Instance.Catalog;
	/// foreach(var p in prices)
	/// {
	/// 	Debug.Log("Catalog item: " + p.ItemId);
	/// }
	/// </code>
	/// </example>
	public class TTIAP : Singleton<TTIAP>
	{
		/// <summary>
		/// The IAP module prefab to instantiate.
		/// </summary>
		public GameObject iapPrefab;

		#region Private Members

		/// <summary>
		/// The IAP service.
		/// </summary>
		private IAPBase _iapService;

		/// <summary>
		/// Occurs when a purchase is complete. Note that this will also be called even if the IAP purchase 
		/// callback isn't called as long as the IAP is processed by the app store.
		/// </summary>
		public Action<IAPReceipt> OnPurchase;

		#endregion

		protected TTIAP()
		{
		}

		/// <summary>
		/// Gets the name of the default IAP module.
		/// </summary>
		/// <value>The name of the instantiated IAP module prefab.</value>
		public string DefaultModuleName { get; private set; }
		
		/// <summary>
		/// Gets the catalog.
		/// </summary>
		/// <value>The catalog.</value>
		public IAPPrice[] Catalog
		{
			get
			{
				if (_iapService == null || _iapService.Catalog == null)
					return null;
				else
					return _iapService.Catalog.ToArray();
			}
		}

		/// <summary>
		/// Gets the purchase history as an array.
		/// </summary>
		/// <value>The purchase history.</value>
		public IAPReceipt[] PurchaseHistory
		{
			get
			{
				if (_iapService == null || _iapService.PurchaseHistory == null)
					return null;
				else
					return new List<IAPReceipt>(_iapService.PurchaseHistory.Values).ToArray();
			}
		}

		// -----------------------------------------------------
		// Unity functions
		// -----------------------------------------------------

		/// <summary>
		/// Initializes the IAP service based on the IAP module prefab assigned.
		/// Note that the initialization process needs to download the IAP catalog from 
		/// the respective app stores (especially for Unity IAP) so if you need to call
		/// IAP functions during the start of the app, use the onInit callback instead of this
		/// function.
		/// </summary>
		private void Awake()
		{
			GameObject iap = (GameObject)Instantiate(iapPrefab);
			DontDestroyOnLoad(iap);
			
			DefaultModuleName = iapPrefab.name;
			
			
			// start initialization
			if (Debug.isDebugBuild)
				Debug.Log("TTIAP: Initializing IAP..");
			
			_iapService = iap.GetComponent<IAPBase>();
			_iapService.OnPurchase += delegate(IAPReceipt receipt) 
			{
				if (OnPurchase != null)
					OnPurchase(receipt);
			};

			_iapService.Init(delegate(IAPResult result, List<IAPPrice> catalog) 
			{
				if (result.IsSuccess)
				{
					if (Debug.isDebugBuild)
						Debug.Log("TTIAP: Initialization successful!");
				}
				else
				{
					if (Debug.isDebugBuild)
						Debug.LogError("TTIAP: Initialization failed: " + result.Error.Message);
				}
			});
		}

		/// <summary>
		/// Purchases an item based on the IAP module selected.
		/// </summary>
		/// <param name="itemId">The IAP item ID.</param>
		/// <param name="callback">This is invoked when a purchase is completed.</param>
		public void Purchase(string itemId, Action<IAPResult, IAPReceipt> callback)
		{
			if (Debug.isDebugBuild)
				Debug.Log("TTIAP: Initiating purchase " + itemId);
			
			_iapService.Purchase(itemId, delegate(IAPResult result, IAPReceipt receipt)
			{
				// if purchase went thourgh, validate the purcahse to the server.
				if (result.IsSuccess)
				{
					// validate IAP
					TTAnalytics.Instance.ValidateIAP(itemId, receipt.TransactionId, receipt.Price, receipt.LocalPrice, 
													 receipt.CurrencyCode, receipt.Receipt, receipt.Signature, 
	            	                                 delegate(bool isSuccess, string res) 
			                                         {
				                                         // send IAP event
				                                         TTAnalytics.Instance.SendIAPEvent(DefaultModuleName, itemId, receipt.Price, receipt.CurrencyCode, 
				                                                                           receipt.TransactionId, receipt.Signature, isSuccess);

				                                         // report the validation result
				                                         if (isSuccess)
				                                         {
				                                         	if (callback != null)
				                                         		callback(new IAPResult(isSuccess), receipt);
				                                         }
				                                         else
				                                         {
				                                         	if (callback != null)
				                                         		callback(new IAPResult(isSuccess, false, new Exception(res)), receipt);
				                                         }
				                                     });
				}
				else
				{
					if (callback != null)
						callback(result, receipt);
				}
			});	
		}

		/// <summary>
		/// Restores the IAP transactions.
		/// </summary>
		/// <param name="callback">Invoked after the restoration process is completed.</param>
		public void Restore(Action<IAPResult, List<IAPReceipt>> callback)
		{
			if (Debug.isDebugBuild)
				Debug.Log("TTIAP: Restoring purchases..");
			

			_iapService.Restore(delegate(IAPResult x, Dictionary<string, IAPReceipt> y) 
			{
				if (callback != null)
					callback(x, y != null ? new List<IAPReceipt>(y.Values) : null);
			});
		}
	}
}
