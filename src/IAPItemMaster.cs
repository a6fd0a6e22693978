/*
 * Static catalogue of purchasable items, holding a single full-game unlock, with lookups by
 * provider key.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPItemMaster {

	public const string IAP_FULLGAME = "fullgame2";
	
	public static List<IAPItem> iapItems = new List<IAPItem>()
	{
		new IAPItem(new IAPItemData(){ 
			consumable = false, 
			description = "Unlock the game for unlimited play",
			enabled = true, 
			googleKey = IAP_FULLGAME, 
			iapItemId = IAP_FULLGAME, 
			name = "Full Game Unlock", 
			order = 0,	
			price=2.99f
		}){
			// Read once, when the static list is first initialized, so later changes to
			// PlayerData.gamePurchased do not reach this flag on their own.
			owned = PlayerData.gamePurchased
		}
	};

	
	public static IAPItem iapFullGame{
		get { return GetItemBySKU(IAPProvider.Google, IAP_FULLGAME); }
	}

	/// <summary>
	/// A linear scan that returns the first match. Only the Google provider is matched, so any
	/// other provider gets null.
	/// </summary>
	public static IAPItem GetItemBySKU(IAPProvider provider, string key){
		foreach (IAPItem iap in iapItems) {
			switch (provider) {
				case IAPProvider.Google:
					if(iap.data.googleKey==key){ return iap; }
					break;
			}
		}

		return null;
	}

	public static string[] GetGoogleSkus(){
		List<string> skus = new List<string>();
		foreach (IAPItem iap in IAPItemMaster.iapItems) {
			if(!string.IsNullOrEmpty(iap.data.googleKey)){ skus.Add(iap.data.googleKey); }		
		}
		
		return skus.ToArray();
	}

}
