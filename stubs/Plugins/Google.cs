// Stand-in for the `Google` analytics component (a Google Analytics client), which cannot be had
// here. Each page view or event builds its hit and hands it to the game's logger as started and then
// failed: there is no analytics server to send it to.
using System.Collections.Generic;
using UnityEngine;

public class Google : MonoBehaviour
{
	public bool rememberPlayerBetweenSessions;
	public string domain;
	public string version;
	public string trackingCode;
	public bool debug;

	internal readonly List<string> hits = new List<string>();

	private IGALogger logger;

	/// <summary>The console logger when debug is set, else the empty one.</summary>
	public void Init()
	{
		logger = debug ? (IGALogger)new GAConsoleLogger() : new GAEmptyLogger();
	}

	public void logPageView(string path)
	{
		Send("t=pageview&dp=" + path);
	}

	public void logEvent(string type, string category, string action, string label, int value)
	{
		Send("t=event&ec=" + category + "&ea=" + action + "&el=" + label + "&ev=" + value);
	}

	private void Send(string hit)
	{
		string url = "collect?tid=" + trackingCode + "&dh=" + domain + "&av=" + version + "&" + hit;
		hits.Add(url);
		logger.logStartRequest(url);
		logger.logFailedRequest(url, "no analytics server");
	}
}
