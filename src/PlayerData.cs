using System;
using UnityEngine;

/// <summary>
/// What the game keeps about the player; every value lives in PlayerPrefs, so it survives a
/// restart. The high-score tables are indexed [mode][difficulty][rank], best first, for the modes
/// that have one (Classic, Time Attack, Puzzle).
/// </summary>
public static class PlayerData {
	
	private const string KEY_USER_ID = "userID";
	
	/// <summary>
	/// Read once per launch, before the user id is made, so it stays true for the whole first launch.
	/// </summary>
	public static bool newPlayer = !PlayerPrefsEx.HasKey(KEY_USER_ID);
	
	public static int[][][] bestScores = new int[AppSettings.NB_MODES][][];
	public static string[][][] bestScoresNames = new string[AppSettings.NB_MODES][][];
	
	static PlayerData(){
		for (int m = 0; m < AppSettings.NB_MODES; m++){
			bestScores[m] = new int[AppSettings.NB_DIFFICULTY_LEVELS][];
			bestScoresNames[m] = new string[AppSettings.NB_DIFFICULTY_LEVELS][];
			for (int d = 0; d < AppSettings.NB_DIFFICULTY_LEVELS; d++){
				bestScores[m][d] = new int[AppSettings.NB_HIGHSCORES];
				bestScoresNames[m][d] = new string[AppSettings.NB_HIGHSCORES];
				for (int r = 0; r < AppSettings.NB_HIGHSCORES; r++){
					bestScores[m][d][r] = PlayerPrefsEx.GetInt(HighScoreKey(m, d, r));
					bestScoresNames[m][d][r] = PlayerPrefsEx.GetString(HighScoreKey(m, d, r) + ".name");
				}
			}
		}
	}
	
	public static string GetUserID(){
		if (!PlayerPrefsEx.HasKey(KEY_USER_ID)){
			PlayerPrefsEx.SetString(KEY_USER_ID, Guid.NewGuid().ToString());
		}
		return PlayerPrefsEx.GetString(KEY_USER_ID);
	}
	
	/// <summary>
	/// DateTime ticks of the last activity check; 0 before the first one.
	/// </summary>
	public static long lastTimePlayed {
		get { return long.Parse(PlayerPrefsEx.GetString("lastTimePlayed", "0")); }
		set { PlayerPrefsEx.SetString("lastTimePlayed", value.ToString()); }
	}
	
	public static DifficultyEnum difficulty {
		get { return (DifficultyEnum)PlayerPrefsEx.GetInt("difficulty"); }
		set { PlayerPrefsEx.SetInt("difficulty", (int)value); }
	}
	
	public static SnoodSet snoodSet {
		get { return (SnoodSet)PlayerPrefsEx.GetInt("snoodSet"); }
		set { PlayerPrefsEx.SetInt("snoodSet", (int)value); }
	}
	
	public static Controls controlScheme {
		get { return (Controls)PlayerPrefsEx.GetInt("controlScheme"); }
		set { PlayerPrefsEx.SetInt("controlScheme", (int)value); }
	}
	
	public static bool gamePurchased {
		get { return PlayerPrefsEx.GetBool("gamePurchased"); }
		set { PlayerPrefsEx.SetBool("gamePurchased", value); }
	}
	
	public static bool firstTimeInstructionShown {
		get { return PlayerPrefsEx.GetBool("firstTimeInstructionShown"); }
		set { PlayerPrefsEx.SetBool("firstTimeInstructionShown", value); }
	}
	
	public static bool firstTimeHowToPauseShown {
		get { return PlayerPrefsEx.GetBool("firstTimeHowToPauseShown"); }
		set { PlayerPrefsEx.SetBool("firstTimeHowToPauseShown", value); }
	}
	
	public static bool musicActive {
		get { return PlayerPrefsEx.GetBool("musicActive", true); }
		set { PlayerPrefsEx.SetBool("musicActive", value); }
	}
	
	public static bool sfxActive {
		get { return PlayerPrefsEx.GetBool("sfxActive", true); }
		set { PlayerPrefsEx.SetBool("sfxActive", value); }
	}
	
	public static Stat GetStat(StatType type){
		return new Stat(type);
	}
	
	public static void ToggleSnoodSet(){
		snoodSet = (snoodSet == SnoodSet.Classic) ? SnoodSet.New : SnoodSet.Classic;
	}
	
	/// <summary>
	/// Child, Easy, Medium, Hard, Evil, then Child again.
	/// </summary>
	public static void ToggleDifficulty(){
		difficulty = (DifficultyEnum)(((int)difficulty + 1) % AppSettings.NB_DIFFICULTY_LEVELS);
	}
	
	/// <summary>
	/// A score qualifies when it beats the lowest kept one; modes without a table (Story) never do.
	/// </summary>
	public static bool IsHighScore(int score, GameModeEnum mode, DifficultyEnum diff){
		if ((int)mode >= AppSettings.NB_MODES){
			return false;
		}
		return score > bestScores[(int)mode][(int)diff][AppSettings.NB_HIGHSCORES - 1];
	}
	
	/// <summary>
	/// Inserts the score at its rank; the ones below move down a place and the last falls out.
	/// </summary>
	public static void SetHighScore(int score, string name, GameModeEnum mode, DifficultyEnum diff){
		if (!IsHighScore(score, mode, diff)){
			return;
		}
		int[] scores = bestScores[(int)mode][(int)diff];
		string[] names = bestScoresNames[(int)mode][(int)diff];
		int rank = AppSettings.NB_HIGHSCORES - 1;
		while (rank > 0 && score > scores[rank - 1]){
			scores[rank] = scores[rank - 1];
			names[rank] = names[rank - 1];
			rank--;
		}
		scores[rank] = score;
		names[rank] = name;
		SaveHighScores();
	}
	
	public static void ResetHighScores(){
		foreach (int[][] mode in bestScores){
			foreach (int[] scores in mode){
				Array.Clear(scores, 0, scores.Length);
			}
		}
		foreach (string[][] mode in bestScoresNames){
			foreach (string[] names in mode){
				for (int r = 0; r < names.Length; r++){
					names[r] = string.Empty;
				}
			}
		}
		SaveHighScores();
	}
	
	private static string HighScoreKey(int mode, int diff, int rank){
		return "highscore." + mode + "." + diff + "." + rank;
	}
	
	private static void SaveHighScores(){
		for (int m = 0; m < AppSettings.NB_MODES; m++){
			for (int d = 0; d < AppSettings.NB_DIFFICULTY_LEVELS; d++){
				for (int r = 0; r < AppSettings.NB_HIGHSCORES; r++){
					PlayerPrefsEx.SetInt(HighScoreKey(m, d, r), bestScores[m][d][r]);
					PlayerPrefsEx.SetString(HighScoreKey(m, d, r) + ".name", bestScoresNames[m][d][r]);
				}
			}
		}
	}
}
