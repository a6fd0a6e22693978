using UnityEngine;

public class GoogleAnalyticsController : MonoBehaviour {
	
	Google ga;
	
	
	public GoogleAnalyticsController() {
	}
	
	
	public void Init(string version,string platform) {
		// Init must run before TrackPage or LogEvent, since both call through ga.
		ga = gameObject.AddComponent(typeof(Google)) as Google;
		ga.rememberPlayerBetweenSessions = true;
        // NOTE! Set Domain to same as  Package Name for your App under Android Manifest (editor/bin/Simply GA android manifest -> package name (not activity)
        ga.domain	= platform;
        ga.version	= version;
        if (Debug.isDebugBuild || AppSettings.TESTING) {
			ga.trackingCode	= "UA-XXXXXXXX-X";
		} else {
			ga.trackingCode	= "UA-XXXXXXXX-X";
		}
		ga.debug = false;
		ga.Init();
	}
	
	public void RegisterForEvents()		{
	}
	
	public void TrackPage(string path)	{
		ga.logPageView(path);
	}
	
	public void LogEvent(string category, string action, string label, int val)	{
		// Spaces are stripped from category, action and label, so "Level Ended" is sent as
		// "LevelEnded". A null argument throws here.
		category = category.Replace(" ",string.Empty);
		action = action.Replace(" ",string.Empty);
		label = label.Replace(" ",string.Empty);
		ga.logEvent(string.Empty,category,action,label,val); // first param	:	 is there for backwards compatibility	with non-custom category / action tracking.
	}
}
