using UnityEngine;

/// <summary>
/// A running total kept in PlayerPrefs, so it counts across launches.
/// </summary>
public class Stat {
	
	private string key;
	
	public Stat(StatType type){
		key = "stat." + type;
	}
	
	public float totalValue {
		get { return PlayerPrefsEx.GetFloat(key); }
	}
	
	public void increase(int amount){
		PlayerPrefsEx.SetFloat(key, totalValue + amount);
	}
}
