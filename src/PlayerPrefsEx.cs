/*
 * Each method passes its key straight to PlayerPrefs, so values written here and through
 * PlayerPrefs directly are the same entries; only the bool pair converts anything.
 */
using UnityEngine;

/// <summary>
/// The PlayerPrefs calls the game makes, plus booleans, which are kept as the ints 1 and 0.
/// </summary>
public static class PlayerPrefsEx {
	
	public static bool HasKey(string key){
		return PlayerPrefs.HasKey(key);
	}
	
	public static void SetInt(string key, int value){
		PlayerPrefs.SetInt(key, value);
	}
	
	public static int GetInt(string key, int defaultValue = 0){
		return PlayerPrefs.GetInt(key, defaultValue);
	}
	
	public static void SetFloat(string key, float value){
		PlayerPrefs.SetFloat(key, value);
	}
	
	/// <summary>
	/// No default is passed, so a missing key reads as PlayerPrefs' 0, which gives a Stat its
	/// starting total.
	/// </summary>
	public static float GetFloat(string key){
		return PlayerPrefs.GetFloat(key);
	}
	
	public static void SetString(string key, string value){
		PlayerPrefs.SetString(key, value);
	}
	
	public static string GetString(string key, string defaultValue = ""){
		return PlayerPrefs.GetString(key, defaultValue);
	}
	
	public static void SetBool(string key, bool value){
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
	
	public static bool GetBool(string key, bool defaultValue = false){
		// Any nonzero int reads as true; a missing key falls back to the default turned into 1 or
		// 0, so GetBool("musicActive", true) is true before the first save.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}
}
