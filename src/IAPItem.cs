using UnityEngine;

public class IAPItem {
	public IAPItemData data;
	public IAPProviderData providerData;
	public bool owned;
	/// <summary>
	/// Throws when data is unset, as after the parameterless constructor.
	/// </summary>
	public string id {get{ return data.iapItemId;}}

	public IAPItem(){}

	public IAPItem(IAPItemData data){
		this.data = data;
	}

}

[System.Serializable]
public class IAPItemData {
	public string iapItemId;
	public string name;
	public string description;
	public int order; //for when listing the items somewhere
	public float price; //for when the platform key to extract price from prices dictionary isn't possible

	public bool consumable;
	public bool enabled;

	/// <summary>
	/// Null means no SKU; such items are skipped when SKU lists and provider data are built.
	/// </summary>
	public string googleKey=null;

	public IAPItemData(){}

}
