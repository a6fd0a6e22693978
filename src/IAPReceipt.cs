using UnityEngine;

/// <summary>
/// A store-neutral purchase record. purchaseState holds the store's state enum as an int.
/// </summary>
public class IAPReceipt {
	//Base properties of a purchase
	public string sku;
	public long purchaseTime;
	public string orderId;

	public IAPProvider provider;

	//Google extra fields
	public string purchaseToken;
	public int purchaseState;

	public IAPReceipt() {}

	public IAPReceipt(IAPProvider provider) {
		this.provider = provider;
	}
}
