/*
 * Defines IAPProviderData, which holds one product's store id, price, name and description, and
 * Log, whose tagged helpers print through Debug.Log only when AppSettings.TESTING is true.
 */
using UnityEngine;

public class IAPProviderData {
	public string price;
	public string id;
	public string description;
	public string name;

	public IAPProviderData(string id, string price, string name, string description) {
		this.id = id;
		this.price = price;
		this.name = name;
		this.description = description;
	}

}

public static class Log {

	public static void d(string msg, int channel) {
		// Every helper passes channel -1, so TESTING alone decides whether anything is printed.
		if(channel < 0 && AppSettings.TESTING) Debug.Log(msg);
	}

	public static void iap(string msg) {
		d("-iap- " + msg, -1);
	}

	public static void ads(string msg) {
		d("-ads- " + msg, -1);
	}

	public static void init(string msg) {
		d("-init- " + msg, -1);
	}

}
