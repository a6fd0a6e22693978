/*
 * Holds the static settings for the next game, which other code reads when a game starts. The
 * static constructor seeds mode Story, plus difficulty and snood set from PlayerData, the first
 * time any member is touched. SetupNewGame later overwrites those fields with the menu's choices.
 * Feature flags live in a list that is created only on the first addFeature.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSetup {
	public const int LIVEMODE_RANDOM_GAME = 0;
	public const int LIVEMODE_NEW_GAME = 1;
	public const int LIVEMODE_JOIN_GAME = 2;
	
	public const string LIVE_SOURCE_FRIEND = "friend";
	public const string LIVE_SOURCE_ROOM = "room";
	public const string LIVE_SOURCE_RANDOM = "random";
	
	public const string FEATURE_PRO = "pro";
	public const string FEATURE_STORY = "story";
	public const string FEATURE_TIME_ATTACK = "time_attack";
	public const string FEATURE_PUZZLE = "puzzle";
	public const string FEATURE_NO_ADS = "no_ads";
	
	public static string instructionsType; // instructionsType suffix (instructions_UNIVERSAL, instructions_PRO)
	public static bool classicSnoods;
	
	public static bool admin;
	
	public static DifficultyEnum startDifficulty;
	public static DifficultyEnum difficulty;
	public static GameModeEnum gameMode;
	
	public static int liveMode;
	public static int gameType;
	public static int rounds;
	public static bool isNetwork;
	
	// for multiplayer only
	public static Object[] playerIds;
	public static int localPlayerId;
	public static int masterPlayerId;

	public static int seed;
	
	public static string challengeId;
	
	public static string opponentId;
	
	public static string liveId;
	public static string liveURL;
	
	public static string liveGameSource;
	
	public static bool pro;
	
	public static bool practice;
	
	public static List<string> features;
	
	public static int monkeyPoints;
	
	public static SnoodSet snoodSet;
	
	public static bool resume;
	
	
	static GameSetup(){
		gameMode = GameModeEnum.Story;
		
		// Both fields start equal here, and SetupNewGame sets them equal again.
		difficulty = startDifficulty = PlayerData.difficulty;

		snoodSet = PlayerData.snoodSet;
	}
	
	/// <summary>
	/// A null list means no feature was ever added, so every lookup returns false rather than
	/// throwing.
	/// </summary>
	public static bool hasFeature(string feature){
		
		if (features == null){
			return false;
		}else{
			return features.Contains(feature);
		}
	}
	

	/// <summary>
	/// Duplicates are not filtered, so the same feature can be listed twice; hasFeature only
	/// reports whether it is present.
	/// </summary>
	public static void addFeature(string feature){
		if (features == null){
			features = new List<string>();
		}
		
		features.Add(feature);
	}
	
	/// <summary>
	/// Must run before an Options is constructed, because Options copies mode, difficulty and snood
	/// set from these fields at that moment.
	/// </summary>
	public static void SetupNewGame(GameModeEnum modeIn, DifficultyEnum diffIn, SnoodSet snoodSetIn, bool resumeIn){
		gameMode = modeIn;
		difficulty = startDifficulty = diffIn;
		snoodSet = snoodSetIn;
		resume = resumeIn;
	}
}
