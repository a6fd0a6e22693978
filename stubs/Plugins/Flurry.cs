// Stand-in for the Flurry Android analytics and ads plug-in, which cannot be had here. The analytics
// server cannot be reached, so every analytics call is kept in order and written to the log. There
// is no ad server, so no ad ever arrives.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FlurryAdSize
{
	Top,
	Bottom,
	FullScreen,
}

public static class FlurryAndroidManager
{
	public static event Action<string> spaceDidReceiveAdEvent;
}

public static class FlurryAndroid
{
	internal static List<string> calls = new List<string>();

	private static void Record(string call)
	{
		calls.Add(call);
		Debug.Log("[flurry] " + call);
	}

	public static void setLogEnabled(bool enable)
	{
	}

	public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds)
	{
		Record("session start");
	}

	public static void onEndSession()
	{
		Record("session end");
	}

	public static void setUserID(string userId)
	{
		Record("user id " + userId);
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Record((isTimed ? "timed event " : "event ") + eventName);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> kv in parameters) pairs.Add(kv.Key + "=" + kv.Value);
		Record((isTimed ? "timed event " : "event ") + eventName + " {" + string.Join(", ", pairs) + "}");
	}

	public static void endTimedEvent(string eventName)
	{
		Record("end timed event " + eventName);
	}

	public static void onPageView()
	{
		Record("page view");
	}

	public static void displayAd(string adSpace, FlurryAdSize adSize, long timeout)
	{
		Debug.Log("[flurry] ad space " + adSpace + ": no ad server, no ad");
	}
}
