// Stand-in for the Google Play in-app billing plug-in, which cannot be had here. Billing answers
// as supported, but there is no store to ask: the inventory query fails, so the game uses its own
// prices, and every purchase fails, unpaid. Only a test's own call (SucceedNextPurchase) can make one succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded,
	}

	public string productId;
	public string orderId;
	public string purchaseToken;
	public long purchaseTime;
	public GooglePurchaseState purchaseState;
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
	public string title;
	public string description;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void QueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
	internal static void PurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	internal static void PurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
	internal static void ConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}

public static class GoogleIAB
{
	private static bool paid;

	/// <summary>For a test only: the next purchase goes through as paid.</summary>
	internal static void SucceedNextPurchase()
	{
		paid = true;
	}

	public static void enableLogging(bool shouldEnable)
	{
	}

	public static void init(string publicKey)
	{
		GoogleIABManager.BillingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.QueryInventoryFailed("no store to ask");
	}

	public static void purchaseProduct(string sku)
	{
		if (!paid)
		{
			GoogleIABManager.PurchaseFailed("unpaid: no store to pay");
			return;
		}
		paid = false;
		GoogleIABManager.PurchaseSucceeded(new GooglePurchase
		{
			productId = sku,
			orderId = Guid.NewGuid().ToString(),
			purchaseToken = Guid.NewGuid().ToString(),
			purchaseTime = DateTime.Now.Ticks,
			purchaseState = GooglePurchase.GooglePurchaseState.Purchased,
		});
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.ConsumeFailed("no store to ask");
	}

	public static void unbindService()
	{
	}
}
