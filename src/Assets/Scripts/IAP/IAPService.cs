using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing.Extension;

namespace Fentaza.IAP
{
	/// <summary>
	/// A class to serialize Google Play receipt Payload.
	/// </summary>
	[Serializable]
	public class PurchaseReceipt
	{
		public string Store;
		public string TransactionId;
		public string Payload;
	}

	/// <summary>
	/// A class to deserialize Google Play receipt.
	/// </summary>
	[Serializable]
	public class GooglePayloadData
	{
		public string signature;
		public string json;
	}

	/// <summary>
	/// A Unity IAP implementation of Fentaza's IAP service.
	/// </summary>
	public class UIAPService : IIAPService, IStoreListener
	{	
		/// <summary>
		/// Occurs when purchase complete.
		/// </summary>
		public event Action<IAPResult, IAPReceipt> onPurchaseComplete;

		/// <summary>
		/// Occurs when restore complete.
		/// </summary>
		public event Action<IAPResult, List<IAPReceipt>> onRestoreComplete;

		/// <summary>
		/// Occurs when initialized.
		/// </summary>
		public event Action<IAPResult, List<IAPPrice>> onInit;

		#region Private members
		
		/// <summary>
		/// The store controller reference.
		/// </summary>
		private IStoreController _storeController;

		/// <summary>
		/// The Apple extensions.
		/// </summary>
		private IAppleExtensions _appleExtensions;

		/// <summary>
		/// The type of the app store.
		/// </summary>
		private AppStore _appStoreType;

		/// <summary>
		/// Unity IAP's cross platform receipt validator.
		/// </summary>
		private CrossPlatformValidator _validator;

		#endregion

		/// <summary>
		/// Unity IAP's Init() implementation. 
		/// This will use product IDs defined in Unity Services so make sure that you have defined 
		/// your products in Unity Services before calling this function.
		/// </summary>
		public void Init()
		{
			StandardPurchasingModule purchaseModule = StandardPurchasingModule.Instance();
			purchaseModule.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
			
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(purchaseModule);
			
			ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();
			foreach(var product in catalog.allProducts)
			{
				if (product.allStoreIDs.Count > 0)
				{
					var ids = new IDs();
					foreach(var storeId in product.allStoreIDs)
						ids.Add(storeId.id, storeId.store);

					builder.AddProduct(product.id, product.type, ids);
				}
				else
				{
					builder.AddProduct(product.id, product.type);
				}
			}

			_appStoreType = purchaseModule.appStore;
			_validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
			
			// Start IAP initialization
			UnityPurchasing.Initialize(this, builder);
		}

		/// <summary>
		/// Unity IAP's Purchase() implementation.
		/// </summary>
		/// <param name="itemId">The IAP item ID.</param>
		public void Purchase(string itemId)
		{
			if (Debug.isDebugBuild)
				Debug.Log("UIAPService: Purchasing IAP " + itemId);
			
			_storeController.InitiatePurchase(itemId);
		}

		/// <summary>
		/// Unity IAP's Restore() implementation.
		/// </summary>
		public void Restore()
		{
			Debug.Log("UIAPService: Restoring transactions..");
			
			if (_appStoreType == AppStore.AppleAppStore)
			{
				_appleExtensions.RestoreTransactions(delegate(bool isSuccess)
				{
					if (onRestoreComplete != null)
						onRestoreComplete(new IAPResult(isSuccess), null);
				});
			}
			else
			{
				if (onRestoreComplete != null)
					onRestoreComplete(new IAPResult(true), null);
			}
		}

		/// <summary>
		/// IStoreListener's OnInitialized implementation.
		/// </summary>
		/// <param name="controller">The store controller.</param>
		/// <param name="extensions">The Unity IAP extension.</param>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			_storeController = controller;
			_appleExtensions = extensions.GetExtension<IAppleExtensions>();

			// listen for deferred purchase
			_appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

			List<IAPPrice> priceList = new List<IAPPrice>();
			foreach (var e in controller.products.all)
			{
				priceList.Add(new IAPPrice(e.definition.id, 
				                   		   e.metadata.localizedTitle, 
				                           e.metadata.localizedDescription,
					   	   				   e.availableToPurchase,
				                           ConvertItemType(e.definition.type), 
				                           e.metadata.localizedPrice, 
				                           e.metadata.localizedPriceString, 
				                           e.metadata.isoCurrencyCode));
			}

			if (Debug.isDebugBuild)
				Debug.Log("UIAPService: Unity IAP initialized!");
			if (onInit != null)
				onInit(new IAPResult(true), priceList);
		}

		/// <summary>
		/// Occurs when the Unity IAP initialization fails.
		/// </summary>
		/// <param name="error">The error code.</param>
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.LogError("UIAPService: Unity IAP initialization failed!");
			string msg = string.Empty;
			switch (error)
			{
				case InitializationFailureReason.AppNotKnown:
					msg = "Application has not been uploaded to publisher console.";
					break;
				
				case InitializationFailureReason.PurchasingUnavailable:
					msg = "Billing is disabled by the device.";
					break;
				
				case InitializationFailureReason.NoProductsAvailable:
					msg = "There is no available products to purchase. Please set up IAP items in the corresponding store first.";
					break;
				
				default:
					msg = "Unknown Unity initialization error.";
					break;
			}

			if (onInit != null)
				onInit(new IAPResult(false, false, new Exception(msg)), null);
		}

		/// <summary>
		/// Processes Unity IAP's purchase.
		/// </summary>
		/// <param name="e">The purchase event data.</param>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			Debug.Log("UIAPService: Processing purchase " + e.purchasedProduct.definition.id); 

			// check receipt
			Exception validateError = ValidatePurchase(e.purchasedProduct.receipt, ConvertItemType(e.purchasedProduct.definition.type));
			
			if (onPurchaseComplete != null)
			{
				if (validateError != null)
				{
					// purchase process error
					onPurchaseComplete(new IAPResult(false, false, validateError), 
				                   	   new IAPReceipt(e.purchasedProduct.definition.id, 
						                     		  e.purchasedProduct.metadata.localizedTitle, 
						                     		  e.purchasedProduct.metadata.localizedDescription, 
					                         		  ConvertItemType(e.purchasedProduct.definition.type),
						                     		  e.purchasedProduct.metadata.localizedPrice, 
						                     		  e.purchasedProduct.metadata.localizedPriceString, 
						                     		  e.purchasedProduct.metadata.isoCurrencyCode,
					                         		  ConvertAppStoreType(_appStoreType), 
						                     		  e.purchasedProduct.transactionID, 
					                         		  e.purchasedProduct.receipt, 
						                     		  null, 
						                     		  null));
				}
				else
				{
					string receiptPayload = string.Empty, receiptSignature = string.Empty;
					var receiptJson = UnityIAPMiniJSON.jsonDecode(e.purchasedProduct.receipt) as Dictionary<string, object>;

					// get payload based on type
					if (ConvertAppStoreType(_appStoreType) == AppStoreType.GooglePlay)
					{
						string payloadString = (string)receiptJson["Payload"];
						Dictionary<string, object> payload = MiniJson.JsonDecode(payloadString) as Dictionary<string, object>;

						receiptPayload = (string)payload["json"];
						receiptSignature = (string)payload["signature"];
					}
					
					// purchase successful
					onPurchaseComplete(new IAPResult(true),
					                   new IAPReceipt(e.purchasedProduct.definition.id, 
					                               	  e.purchasedProduct.metadata.localizedTitle, 
					                               	  e.purchasedProduct.metadata.localizedDescription, 
					                               	  ConvertItemType(e.purchasedProduct.definition.type),
					                               	  e.purchasedProduct.metadata.localizedPrice, 
					                               	  e.purchasedProduct.metadata.localizedPriceString, 
					                               	  e.purchasedProduct.metadata.isoCurrencyCode,
					                               	  ConvertAppStoreType(_appStoreType), 
					                               	  e.purchasedProduct.transactionID, 
					                               	  e.purchasedProduct.receipt, 
					                               	  receiptPayload, 
					                               	  receiptSignature));
				}		
			}
			
			return PurchaseProcessingResult.Complete;
		}

		/// <summary>
		/// Occurs when Unity IAP purchase fails.
		/// </summary>
		/// <param name="i">The product info.</param>
		/// <param name="p">The failure reason.</param>
		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
			// Purchase failed
			Debug.Log("UIAPService: Purchase failed for " + i.definition.id); 

			if (onPurchaseComplete != null)
			{
				if (p == PurchaseFailureReason.UserCancelled)
				{
					onPurchaseComplete(new IAPResult(false, true, new Exception(p.ToString())), 
					                   new IAPReceipt(i.definition.id, 
					                               	  i.metadata.localizedTitle, 
					                               	  i.metadata.localizedDescription, 
					                               	  ConvertItemType(i.definition.type),
					                               	  i.metadata.localizedPrice, 
					                               	  i.metadata.localizedPriceString,
					                               	  i.metadata.isoCurrencyCode,
					                               	  ConvertAppStoreType(_appStoreType),
					                               	  null, 
					                               	  null, 
					                               	  null, 
					                               	  null));
				}
				else
				{
					onPurchaseComplete(new IAPResult(false, false, new Exception(p.ToString())), 
					                   new IAPReceipt(i.definition.id, 
					                               	  i.metadata.localizedTitle, 
					                               	  i.metadata.localizedDescription, 
					                               	  ConvertItemType(i.definition.type),
					                               	  i.metadata.localizedPrice, 
					                               	  i.metadata.localizedPriceString,
					                               	  i.metadata.isoCurrencyCode,
					                               	  ConvertAppStoreType(_appStoreType),
					                               	  null, 
					                               	  null, 
					                               	  null, 
					                               	  null));
				}
			}
		}
		
		/// <summary>
		/// Validates the purchase using the Unity IAP cross platform validator.
		/// </summary>
		/// <param name="iapReceipt">The receipt to validate.</param>
		public Exception ValidatePurchase(string iapReceipt, ItemType type)
		{
			Exception exception = null;

			// bypass IAP validation in the dev build
			if (!Debug.isDebugBuild)
			{
				if (_appStoreType == AppStore.GooglePlay || _appStoreType == AppStore.AppleAppStore) 
				{
					try  
					{
						Debug.Log("UIAPService: Validating purchase: " + iapReceipt);
						IPurchaseReceipt[] purchasedReceipts = _validator.Validate(iapReceipt);
						
						foreach(IPurchaseReceipt receipt in purchasedReceipts) 
						{
							GooglePlayReceipt googleReceipt = receipt as GooglePlayReceipt;
							if (null != googleReceipt) 
							{
								if (googleReceipt.purchaseState != GooglePurchaseState.Purchased)
								{
									exception = new Exception("UIAPService: Purchase is cancelled / refunded.");
									break;
								}
							}

							AppleInAppPurchaseReceipt appleReceipt = receipt as AppleInAppPurchaseReceipt;
							if (null != appleReceipt && type == ItemType.Subscription) 
							{
								// check subscription expiry
								if (appleReceipt.subscriptionExpirationDate != DateTime.MinValue)
								{
									if (appleReceipt.subscriptionExpirationDate < DateTime.Now)
									{
										exception = new Exception("UIAPService: Subscription has expired");
										break;
									}
								}

								// check if the subscription is already cancelled
								if (appleReceipt.cancellationDate != DateTime.MinValue)
								{
									if (appleReceipt.cancellationDate < DateTime.Now)
									{
										exception = new Exception("UIAPService: Subscription has been cancelled");
										break;
									}
								}

							}
						}
					} catch(InvalidBundleIdException e) {
						Debug.LogError("UIAPService: Invalid bundle Id.");
						exception = e;
					} catch(MissingStoreSecretException e) {
						Debug.LogError("UIAPService: Missing store secret key.");
						exception = e;
					} catch (IAPSecurityException e) {
						Debug.LogError("UIAPService: Invalid receipt.");
						exception = e;
					}							
				}
			}

			return exception;
		}

		/// <summary>
		/// Occurs when an Apple purchase is deferred.
		/// </summary>
		/// <param name="item">The IAP product info.</param>
		private void OnDeferred(Product item)
		{
			Debug.Log("UIAPService: Apple purchase deferred: " + item.definition.id); 
		}

		/// <summary>
		/// Converts the Unity IAP item type to Fentaza's own type.
		/// </summary>
		/// <returns>The item type.</returns>
		/// <param name="type">The Unity IAP item type.</param>
		private ItemType ConvertItemType(ProductType type)
		{	
			switch (type)
			{
				case ProductType.NonConsumable:
					return ItemType.NonConsumable;
				
				case ProductType.Subscription:
					return ItemType.Subscription;
				
				default:
					return ItemType.Consumable;
			}
		}

		/// <summary>
		/// Converts the Unity IAP app store type to Fentaza's own type.
		/// </summary>
		/// <returns>The app store type.</returns>
		/// <param name="type">The Unity IAP app store type.</param>
		private AppStoreType ConvertAppStoreType(AppStore type)
		{
			switch (type)
			{
				case AppStore.GooglePlay:
					return AppStoreType.GooglePlay;

				case AppStore.AppleAppStore:
					return AppStoreType.iTunes;

				default:
					return AppStoreType.Other;
			}
		}
	}
}
