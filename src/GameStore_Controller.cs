/*
 * Runs the in-app purchase flow as a singleton that persists across scenes. Billing support
 * arrives through OnBillingSupportedEvent, which is simulated in the editor; it may rebuild price
 * data, then marks the store ready and raises onGameStoreReady. PurchaseStoreIAP checks the
 * request, holds the item in a one-slot cart and hands its key to the onBillingProcessPurchase
 * subscribers. The result comes back through OnPurchaseSucceededEvent or OnPurchaseFailedEvent,
 * and both end in OnPurchaseFinishedEvent, which empties the cart. ApplyPurchase records granted
 * items, including receipts delivered outside this flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameStore_Controller : MonoBehaviour
{
	public static GameStore_Controller ins;
	public delegate void OnGameStoreReady_EventHandler();
	public event OnGameStoreReady_EventHandler onGameStoreReady;
	public delegate void OnBillingProcessPurchase_EventHandler(string platform_iap_key);
	public event OnBillingProcessPurchase_EventHandler onBillingProcessPurchase;
	
	public bool editor_debug;
	public bool iapStoreEnabled;
	private IAPItem iap_in_cart;
	private IAPReceipt iap_in_cart_receipt;
	private bool ready;
	
	/// <summary>
	/// These are invoked without null checks, so all three callbacks must be assigned before a
	/// purchase is attempted.
	/// </summary>
	public System.Action<string> purchaseAttemptFailed;
	public System.Action purchaseAttemptCancelled;
	public System.Action purchaseCompletedSuccesfully;
	
	public bool IsReady(){return ready;}

	
	
	private void Awake(){
		ready = false;
		ins = this;
	}
	
	private void Start(){
		
		if(Application.isEditor){
			// In the editor no billing service reports in, so support is simulated from
			// editor_debug and treated as not connected.
			OnBillingSupportedEvent(editor_debug, false);
		}
		
		// Keeps the store, its cart and its event subscribers alive across scene loads.
		DontDestroyOnLoad(this.gameObject);	
	}
	
	public void OnBillingSupportedEvent(bool isSupported, bool isConnected){
		Log.iap(">>IN APP PURCHASE<< Billing supported: "+isSupported);
		iapStoreEnabled = isSupported;
		
		// When billing works but is not connected, prices are built locally from IAPItemMaster as
		// "$" plus the price, so 2.99 becomes "$2.99".
		if(isSupported && !isConnected){
			//we rebuild the key prices data from the master data
			List<IAPProviderData> skusData = new List<IAPProviderData>();
			foreach (IAPItem iap in IAPItemMaster.iapItems) {
				if(!string.IsNullOrEmpty(iap.data.googleKey)){ skusData.Add(new IAPProviderData(iap.data.googleKey,"$"+iap.data.price,iap.data.name,iap.data.description)); }					
			}
			UpdateIAPProviderData(skusData);
		}
		
		this.GameStoreReady();
	}
	
	public void GameStoreReady(){
		ready = true;
		if(onGameStoreReady != null){ onGameStoreReady(); }
	}

	
	public void PurchaseStoreIAP(IAPItem iap){
		
		AnalyticsComponent.Monetization("attempt-"+iap.id);
		
		// Each guard reports through purchaseAttemptFailed and returns before the cart is set. A
		// non-null cart blocks a second purchase until OnPurchaseFinishedEvent clears it.
		if(!ready){ purchaseAttemptFailed("Can't connect to the billing server"); return; }		
		if(iap_in_cart!=null){ purchaseAttemptFailed("We are currently processing another purchase..."); return; }
		if(onBillingProcessPurchase==null){ purchaseAttemptFailed("There are no servers configured to process purchases"); return; }
		if(iap.owned && iap.data.consumable){ purchaseAttemptFailed("Hummm, looks like you already own this item."); return; }		
		
		//we assume that if the price key is null we are missing everything
		if(iap.providerData==null && !Application.isEditor){ purchaseAttemptFailed("Sorry, we can't proceed as we are missing the price for this item."); return; }
		
		iap_in_cart = iap;
		OnPurchaseIAPAcceptEvent();
	}

	public void OnPurchaseIAPAcceptEvent () {
		// With editor_debug on in the editor, a receipt with random GUIDs and the item's key goes
		// straight to OnPurchaseSucceededEvent, and no billing subscriber is involved.
		if(Application.isEditor && editor_debug){
			OnPurchaseSucceededEvent(iap_in_cart, new IAPReceipt(IAPProvider.Google){
				orderId = System.Guid.NewGuid().ToString(),
				purchaseToken = System.Guid.NewGuid().ToString(),
				sku = iap_in_cart.data.googleKey
			});
		
		}else if (!Application.isEditor && iap_in_cart != null && onBillingProcessPurchase!=null){
			//alert all interested parties that we might want to charge iap now
			onBillingProcessPurchase(iap_in_cart.data.googleKey);
		}
		
	}
	
	
	public void OnPurchaseSucceededEvent(IAPItem iap, IAPReceipt receipt){
		iap_in_cart_receipt = receipt;
		
		//this should go to a server to validate the charge, instead of locally for security issues
		if(iap==null || iap_in_cart==null || iap.data.iapItemId != iap_in_cart.data.iapItemId){
			purchaseAttemptFailed("Something is not groovy with the transaction. Please contact us.");
			OnPurchaseFinishedEvent();
			return;
		}
		
		Log.iap(">>SUCCESS<< On purchasse completed! "+iap.data.name);
		
		//valid state purchase?
		if(receipt.purchaseState==0){
			// Only a purchaseState of 0 grants the item. After that the success callback runs and
			// the cart is emptied.
			AnalyticsComponent.Monetization("iap-fail-"+iap.id);
			//persist and give out the item
			ApplyPurchase(receipt);
	
			AnalyticsComponent.Monetization("iap-success-"+iap.id);
			
			purchaseCompletedSuccesfully();
			
			OnPurchaseFinishedEvent();
		}
		else{
			purchaseAttemptFailed("On purchasse completed state was not 0-OWNED");
			Log.iap(">>SUCCESS<< On purchasse completed state was not 0-OWNED: "+receipt.purchaseState);
			OnPurchaseFinishedEvent();
		}
	}
	
	public void OnPurchaseFailedEvent(string storeMessage){
		// A null store message is replaced so that Replace cannot throw. Spaces become dashes, so
		// "user cancelled" is logged as iap-fail-user-cancelled.
		if(storeMessage==null) storeMessage="null store message";
		
		string message = "Purchase couldn't be completed. Please try again later.";
		
		AnalyticsComponent.Monetization("iap-fail-"+storeMessage.Replace(" ","-"));
		
		purchaseAttemptFailed(message);
		
		Log.iap(">>ERROR<< Purchase on app store failed: "+storeMessage);
		
		OnPurchaseFinishedEvent();
	}
	
	
	/// <summary>
	/// Attaches each provider record to the master item whose Google key matches its id; records
	/// with unknown ids are dropped.
	/// </summary>
	public void UpdateIAPProviderData(List<IAPProviderData> skusData){
		foreach (IAPProviderData skuData in skusData) {
			IAPItem iap = IAPItemMaster.GetItemBySKU(IAPProvider.Google, skuData.id);
			if(iap!=null){ iap.providerData = skuData; }
		}
	}
	
	public void ApplyOutOfBandPurchases(List<IAPReceipt> receipts){
		Log.iap("There are "+receipts.Count+" out-of-band purchases to apply");		
		foreach (IAPReceipt receipt in receipts) {
			ApplyPurchase(receipt);
		}
	}
	
	/// <summary>
	/// Unknown SKUs are logged and skipped. Consumables are never marked owned, and the full-game
	/// item also sets PlayerData.gamePurchased.
	/// </summary>
	private void ApplyPurchase(IAPReceipt receipt){
		Log.iap("Applying purchse sku: "+receipt.sku);
		
		IAPItem iapItem = IAPItemMaster.GetItemBySKU(receipt.provider, receipt.sku);
		
		if(iapItem==null){ Log.iap(">>ERROR<< Cannot retrieve IAPItem from SKU "+receipt.sku+" and provider "+receipt.provider); return; }

		if(!iapItem.data.consumable) { iapItem.owned = true; }
		
		if(iapItem.id==IAPItemMaster.IAP_FULLGAME){  PlayerData.gamePurchased = true; }
	}
	
	/// <summary>
	/// Passes the item's Google key to GoogleStore_Controller.ins, so that instance must exist
	/// before this is called.
	/// </summary>
	public void RemovePurchase(IAPItem item){
		//have to manually take care of it on android
		GoogleStore_Controller.ins.ConsumeSku(item.data.googleKey); 
	}
	
	public void OnPurchaseFinishedEvent () {
		Log.iap(">>IN APP PURCHASE<< Purchase process finished!");
		// Clearing the cart is what lets PurchaseStoreIAP accept the next purchase.
		iap_in_cart = null;
		iap_in_cart_receipt = null;
	}

}
