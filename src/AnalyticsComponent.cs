/*
 * Sends gameplay, session and purchase analytics to both Flurry and Google Analytics through
 * static methods. Start, on a persistent object, opens the Flurry session and creates the Google
 * Analytics controller that every static method writes to. It then runs the activity check and
 * logs a first-play event for new players. LogNewGame and LogLevelEnded run the activity check
 * again, so daily-active and play-session events can come from any of these points, each measured
 * against the stored last-played time. A game is a Flurry timed event opened by LogNewGame and
 * closed by LogEndGame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsComponent : MonoBehaviour {
	
	/// <summary>
	/// Set only in Start; the static methods call it without a null check, so they need Start to
	/// have run first.
	/// </summary>
	private static GoogleAnalyticsController ga;
	
	public const string EVT_CREDITS_SCREEN = "Credits View";
	public const string EVT_INSTRUCTIONS_FROM_MAIN_MENU = "Instructions View";
	public const string EVT_HIGHSCORE_SCREEN = "Highscore View";
	public const string EVT_LEVEL_PLAYED = "Level";
	public const string EVT_GAME = "Game";
	public const string EVT_INSTRUCTIONS_FROM_GAME = "Instructions View from game";
	
	public const string VAR_DIFF = "Difficulty";
	public const string VAR_SNOOD_SET = "Snood Set";
	public const string VAR_MODE = "Mode";
	public const string VAR_RETRY = "Retrying";
	public const string VAR_WIN = "Win";
	public const string VAR_SCORE = "Score";
	public const string VAR_LENGTH = "Game Length";
	public const string VAR_LEVEL = "Level";
	
	// Use this for initialization
	void Start () {
		// Keeps this object, and the controller added to it, alive across scene loads.
		DontDestroyOnLoad(gameObject);
		FlurryAndroid.setLogEnabled(true);
		FlurryAndroid.onStartSession("FLURRY_API_KEY", false, false);
		FlurryAndroid.setUserID(PlayerData.GetUserID ());
		
		ga = gameObject.AddComponent<GoogleAnalyticsController>();
		ga.Init ("1.1.0", AppSettings.STORE);
		
		// Runs before the new-player check and stores the current time as the last play.
		CheckActivity();
		
		if (PlayerData.newPlayer)
		{
			Debug.Log("We have a new player. Thanks for playing and reading the log files!");
			LogFlurryEvent("New Player", null, false);
			ga.TrackPage("newplayer/");
			ga.LogEvent("NewPlayer", PlayerData.GetUserID(), string.Empty, 1);
		}
	}
	
	void OnApplicationQuit ()
	{
		FlurryAndroid.onEndSession();
	}
	
	/// <summary>
	/// Compares now with the stored last-played ticks: a 26-hour gap logs a daily-active event and
	/// a session event with "26", while a 10-minute gap logs nothing.
	/// </summary>
	private static void CheckActivity()
	{
		DateTime now = System.DateTime.Now;
		DateTime then = new System.DateTime(PlayerData.lastTimePlayed);
		TimeSpan delta = new System.TimeSpan(now.Ticks - then.Ticks);
		if (delta.TotalDays >= 1)
		{
			Debug.Log ("New DAU!");
			LogFlurryEvent("Daily Player Active", null, false);
			ga.TrackPage("dailyActivePlayer/");
			ga.LogEvent ("DailyActivePlayer", PlayerData.GetUserID(), PlayerData.GetUserID(), 1);
		}
		
		// The gap is measured from the previous check, which every call refreshes, so events that
		// keep arriving within 30 minutes extend one session.
		if (delta.TotalMinutes > 30)
		{	
			Dictionary<String, String> eventParams = new Dictionary<string, string>();			
			// log the time difference between this play and last
			eventParams.Add("Time since last (h)", PlayerData.newPlayer ? "0" : ((int)delta.TotalHours).ToString());
			LogFlurryEvent("Play Session", eventParams);
			ga.TrackPage("session/");
			ga.LogEvent ("PlaySessionStart", PlayerData.GetUserID(), PlayerData.GetUserID(), 1);
			if (!PlayerData.newPlayer)
			{
				ga.LogEvent ("HoursBetweenPlaySessions", PlayerData.GetUserID(), PlayerData.GetUserID(), (int)delta.TotalHours);
			}
		}
		PlayerData.lastTimePlayed = now.Ticks;
	}
	
	public static void OnPageView()
	{
		FlurryAndroid.onPageView();
	}
	
	public static void LogNewGame(GameModeEnum modeIn, DifficultyEnum diffIn, SnoodSet snoodSetIn, bool retry)
	{
		CheckActivity();
		
		Dictionary<String, String> eventParams = new Dictionary<string, string>();
		eventParams.Add(VAR_DIFF, diffIn.ToString());
		eventParams.Add(VAR_MODE, modeIn.ToString());
		eventParams.Add(VAR_SNOOD_SET, snoodSetIn.ToString());
		eventParams.Add(VAR_RETRY, retry.ToString());
		// Timed, so Flurry measures the game until LogEndGame ends the event of the same name.
		LogFlurryEvent(EVT_GAME, eventParams, true);
		ga.TrackPage ("/game/"+modeIn+"/"+diffIn);
	}
	
	public static void Monetization(String name)
	{
		Dictionary<String, String> eventParams = new Dictionary<string, string>();
		eventParams.Add("name", name);
		LogFlurryEvent("monetization", eventParams, false);
		ga.TrackPage ("/monetization/"+name);
	}
	
	public static void IAP(String iap, int gamesPlayed)
	{
		Dictionary<String, String> eventParams = new Dictionary<string, string>();
		eventParams.Add("name", iap);
		eventParams.Add("gamesPlayed", gamesPlayed.ToString());
		LogFlurryEvent("InAppPurchase", eventParams, false);
		ga.TrackPage ("/iap/"+iap);
	}

	public static void LogEndGame()
	{
		EndTimedEvent(EVT_GAME);
	}
	
	public static void LogLevelEnded(GameModeEnum modeIn, DifficultyEnum diffIn, bool won, int score, float length, string levelId)
	{
		CheckActivity();

		Dictionary<String, String> eventParams = new Dictionary<string, string>();
		eventParams.Add(VAR_DIFF, diffIn.ToString());
		eventParams.Add(VAR_MODE, modeIn.ToString());
		eventParams.Add(VAR_WIN, won.ToString());
		eventParams.Add(VAR_SCORE, score.ToString());
		eventParams.Add(VAR_LENGTH, length.ToString());
		eventParams.Add(EVT_LEVEL_PLAYED, levelId.ToString());
		LogFlurryEvent(EVT_LEVEL_PLAYED, eventParams, false);
		ga.TrackPage ("/level/"+modeIn+"/"+diffIn+"/"+levelId+"/"+won);
		ga.LogEvent ("Level Played", VAR_SCORE, modeIn+"-"+diffIn+"-"+levelId, score);
		ga.LogEvent ("Level Played", "Won", modeIn+"-"+diffIn+"-"+levelId, won ? 1 : 0);
		// The cast binds before the division, so 150.7 becomes 150 and then 2 by integer division.
		ga.LogEvent ("Level Played", "Time", modeIn+"-"+diffIn+"-"+levelId, (int)length/60);	
	}
	
	public static void ScreenView(String screen)
	{
		// The same /screen/ path serves as both the Flurry event name and the tracked page.
		LogFlurryEvent("/screen/"+screen);
		ga.TrackPage ("/screen/"+screen);
	}
	
	/// <summary>
	/// Passes the map only when one is given; otherwise it uses the overload without parameters.
	/// </summary>
	private static void LogFlurryEvent(string name, Dictionary<String, String> variables = null, bool timed = false)
	{
		if (variables != null)
			FlurryAndroid.logEvent(name, variables, timed);
		else
			FlurryAndroid.logEvent(name, timed);
	}
	
	public static void EndTimedEvent(String name)
	{
		FlurryAndroid.endTimedEvent(name);
	}
}
