/*
 * Connects the Google billing plugin to the game's store controller. Start subscribes handlers to
 * the GoogleIABManager events, starts the plugin with GoogleIAB.init, and hooks
 * storeController.onBillingProcessPurchase so store purchase requests reach
 * GoogleIAB.purchaseProduct. Once billing is reported as supported, the inventory is queried for
 * the SKUs that IAPItemMaster lists. The query result turns into provider data (price, title,
 * description) and out-of-band receipts for the store controller, which is then told billing is
 * ready. Each completed purchase becomes an IAPReceipt, and consumable items are consumed as soon
 * as they are seen in the purchased state.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoogleStore_Controller : MonoBehaviour {
	/// <summary>
	/// Passed to GoogleIAB.init in Start.
	/// </summary>
	public const string GOOGLE_STORE_IAP_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	/// <summary>
	/// Set in Awake, so the last instance to wake is the one other code reaches.
	/// </summary>
	public static GoogleStore_Controller ins;

	/// <summary>
	/// Start dereferences this, so it must be assigned in the inspector before the scene runs.
	/// </summary>
	[SerializeField] private GameStore_Controller storeController;

	#region INIT

	private void Awake() {
		ins = this;
	}

	/// <summary>
	/// Handlers are attached before GoogleIAB.init, so no event raised during initialization goes
	/// unhandled.
	/// </summary>
	private void Start() {
		//initialize events
		GoogleIABManager.billingSupportedEvent                    += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent                 += billingNotSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent                   += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent                      += purchaseFailedEvent;
		// A purchase awaiting verification is only logged by verifyPurchase.
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += verifyPurchase;
		GoogleIABManager.queryInventorySucceededEvent             += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent                += queryInventoryFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent            += comsumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent               += consumePurchaseFailedEvent;

		Log.iap(">>ANDROID BILLING<<: START INITIALIZATION");

		//disable for production
		GoogleIAB.enableLogging(false);

		//start initialization
		GoogleIAB.init(GOOGLE_STORE_IAP_KEY);

		// Hooked after init, so purchase requests from the store controller go straight to the
		// Google plugin.
		storeController.onBillingProcessPurchase += OnBillingProcessPurchaseEvent;
	}

	/// <summary>
	/// Runs only after billingSupportedEvent has queried the inventory. It publishes prices first,
	/// then reconciles ownership, then reports readiness.
	/// </summary>
	private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
		Log.iap(">>ANDROID BILLING SUCCESS<<: QUERY INVENTORY: " + purchases.Count + " purchases and " + skus.Count + " SKUs");
		
		//build our IAP provider data based on the retrieved data
		List<IAPProviderData> iapProviderDatas = new List<IAPProviderData>();
		foreach(GoogleSkuInfo skuInfo in skus) {
			// The SKU title becomes the name, matching the constructor order (id, price, name,
			// description).
			iapProviderDatas.Add(new IAPProviderData(skuInfo.productId, skuInfo.price, skuInfo.title, skuInfo.description));
		}
		storeController.UpdateIAPProviderData(iapProviderDatas);

		//Check if we own items
		List<IAPReceipt> outOfBandPurchases = new List<IAPReceipt>();
		foreach(GooglePurchase googlePurchase in purchases) {
			// A null item means a SKU the game does not list, and that purchase is skipped
			// entirely.
			IAPItem iapItem = IAPItemMaster.GetItemBySKU(IAPProvider.Google, googlePurchase.productId);
			if(iapItem == null) {
				//Do nothing, we don't know this SKU so we don't care
			}
			else {
				IAPReceipt iapReceipt = null;
				//We do care if this product was not included in items we own
				if(!iapItem.owned) {
					Log.iap("Hey, this purchase is not in our inventory: " + googlePurchase.productId);
					iapReceipt = new IAPReceipt(IAPProvider.Google);
					iapReceipt.orderId = googlePurchase.orderId;
					iapReceipt.purchaseTime = googlePurchase.purchaseTime;
					iapReceipt.purchaseState = (int)googlePurchase.purchaseState;
					iapReceipt.sku = googlePurchase.productId;
					iapReceipt.purchaseToken = googlePurchase.purchaseToken;
					outOfBandPurchases.Add(iapReceipt);
				}
				//If this is a consumable item and it wasn't consumed, attempt to consume it again
				if(iapItem.data.consumable && googlePurchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
					Log.iap("Purchase is consumable, but wasn't consumed. Let's try to consume now: " + googlePurchase.productId);
					// This runs whether or not the item was already owned, so a stuck consumable
					// is retried on every inventory query.
					GoogleIAB.consumeProduct(googlePurchase.productId);
				}
			}
		}
		//Apply any out of band purchases
		storeController.ApplyOutOfBandPurchases(outOfBandPurchases);

		// Readiness is signalled with (true, true) only after provider data and out-of-band
		// receipts have been passed on. The failure paths send (true, false) or (false, false).
		storeController.OnBillingSupportedEvent(true, true);
	}

	private void queryInventoryFailedEvent(string obj) {
		Log.iap(">>ANDROID BILLING FAILED<<: QUERY INVENTORY." + obj);
		storeController.OnBillingSupportedEvent(true, false);
	}

	private void verifyPurchase(string arg1, string arg2) {
		Log.iap(">>ANDROID BILLING SUCCESS<<: VERIFY PURCHASE." + arg1 + " - "  + arg2);
	}

	#endregion

	#region UNUSED/UNITY EVENTS

	private void OnApplicationQuit() {
		// Releases the billing service when the app quits.
		GoogleIAB.unbindService();
	}

	#endregion

	#region IAB EVENTS

	private void billingSupportedEvent() {
		Log.iap(">>ANDROID BILLING SUCCESS<<: BILLING SUPPORTED!");
		//query IAP and SKU data if supported
		GoogleIAB.queryInventory(IAPItemMaster.GetGoogleSkus());
	}

	private void billingNotSupportedEvent(string msg) {
		Log.iap(">>ANDROID BILLING FAILED<<: BILLING NOT SUPPORTED: " + msg);
		storeController.OnBillingSupportedEvent(false, false);
	}

	private void OnBillingProcessPurchaseEvent(string iap_platform_key) {
		Log.iap(">>ANDROID BILLING<<: Purchase product: " + iap_platform_key);
		// The key comes from the store controller's purchase request and is passed through
		// unchanged.
		GoogleIAB.purchaseProduct(iap_platform_key);
	}

	private void purchaseSucceededEvent(GooglePurchase purchase) {
		Log.iap(">>ANDROID BILLING SUCCESS<<: Purchase success: " + purchase.productId + ". state: " + purchase.purchaseState);
		//consume consumables if they are purchased
		IAPItem iapItem = IAPItemMaster.GetItemBySKU(IAPProvider.Google, purchase.productId);
		// iapItem is null for an unknown SKU. No consume happens then, but
		// OnPurchaseSucceededEvent still runs with that null item.
		if(iapItem != null && iapItem.data.consumable && purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
			GoogleIAB.consumeProduct(purchase.productId);
		}

		// The fields are copied exactly as in the out-of-band path, and the plugin's state enum is
		// stored as an int.
		IAPReceipt googlePurchase = new IAPReceipt(IAPProvider.Google);
		googlePurchase.orderId = purchase.orderId;
		googlePurchase.purchaseTime = purchase.purchaseTime;
		googlePurchase.purchaseState = (int)purchase.purchaseState;
		googlePurchase.sku = purchase.productId;
		googlePurchase.purchaseToken = purchase.purchaseToken;

		storeController.OnPurchaseSucceededEvent(iapItem, googlePurchase);
	}

	private void purchaseFailedEvent(string storeMessage) {
		Log.iap(">>ANDROID BILLING ERROR<<: Purchase failed: " + storeMessage);
		storeController.OnPurchaseFailedEvent(storeMessage);
	}

	#endregion

	#region CONSUME IAPs

	/// <summary>
	/// The outcome arrives through the consume events below, which only log it.
	/// </summary>
	public void ConsumeSku(string sku) {
		GoogleIAB.consumeProduct(sku);
	}

	private void comsumePurchaseSucceededEvent(GooglePurchase purchase) {
		Log.iap(">>ANDROID BILLING SUCCESS<<: Consume success: " + purchase.productId);
	}

	private void consumePurchaseFailedEvent(string msg) {
		Log.iap(">>ANDROID BILLING SUCCESS<<: Consume fail: " + msg);
	}

	#endregion
}
