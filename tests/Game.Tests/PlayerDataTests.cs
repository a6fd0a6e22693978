/*
 * Checks PlayerData directly: the high-score tables kept per mode and difficulty, and the option
 * toggles. It also checks that values set in one run are read back after Launch.Restart, including
 * a run quit during the story's opening cinematic.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PlayerDataTests
{
	[Fact]
	public void HighScoresKeepRankOrderAndTheLowestFallsOut()
	{
		Launch.Fresh();
		// Five scores go into a three-slot table: 300, 250 and 200 stay in rank order, while 100
		// and 50 fall out.
		foreach ((int score, string name) in new[] { (100, "ANN"), (300, "BOB"), (200, "CAT"), (50, "DAN"), (250, "EVE") })
			PlayerData.SetHighScore(score, name, GameModeEnum.Classic, DifficultyEnum.Easy);

		Assert.Equal(new[] { 300, 250, 200 }, PlayerData.bestScores[(int)GameModeEnum.Classic][(int)DifficultyEnum.Easy]);
		Assert.Equal(new[] { "BOB", "EVE", "CAT" }, PlayerData.bestScoresNames[(int)GameModeEnum.Classic][(int)DifficultyEnum.Easy]);
		// Other difficulties of the same mode are untouched.
		Assert.Equal(new[] { 0, 0, 0 }, PlayerData.bestScores[(int)GameModeEnum.Classic][(int)DifficultyEnum.Child]);
		// A score must beat the lowest kept one: 200 ties and fails, while 201 passes.
		Assert.False(PlayerData.IsHighScore(200, GameModeEnum.Classic, DifficultyEnum.Easy));
		Assert.True(PlayerData.IsHighScore(201, GameModeEnum.Classic, DifficultyEnum.Easy));
		// Story mode takes no high score, even one this large.
		Assert.False(PlayerData.IsHighScore(1000000, GameModeEnum.Story, DifficultyEnum.Easy));
	}

	[Fact]
	public void ResetEmptiesEveryTable()
	{
		Launch.Fresh();
		PlayerData.SetHighScore(900, "ANN", GameModeEnum.Puzzle, DifficultyEnum.Evil);
		PlayerData.ResetHighScores();
		// Restarting shows that the emptied tables were saved, with names as empty strings.
		Launch.Restart();

		Assert.Equal(new[] { 0, 0, 0 }, PlayerData.bestScores[(int)GameModeEnum.Puzzle][(int)DifficultyEnum.Evil]);
		Assert.Equal(new[] { "", "", "" }, PlayerData.bestScoresNames[(int)GameModeEnum.Puzzle][(int)DifficultyEnum.Evil]);
	}

	[Fact]
	public void TogglesCycleThroughEveryValue()
	{
		Launch.Fresh();
		Assert.Equal(SnoodSet.Classic, PlayerData.snoodSet);
		PlayerData.ToggleSnoodSet();
		Assert.Equal(SnoodSet.New, PlayerData.snoodSet);
		PlayerData.ToggleSnoodSet();
		Assert.Equal(SnoodSet.Classic, PlayerData.snoodSet);

		// Six readings from the default Child pass every difficulty and wrap from Evil back to
		// Child.
		DifficultyEnum[] seen = new DifficultyEnum[6];
		for (int i = 0; i < seen.Length; i++)
		{
			seen[i] = PlayerData.difficulty;
			PlayerData.ToggleDifficulty();
		}
		Assert.Equal(new[] { DifficultyEnum.Child, DifficultyEnum.Easy, DifficultyEnum.Medium, DifficultyEnum.Hard, DifficultyEnum.Evil, DifficultyEnum.Child }, seen);
	}

	[Fact]
	public void ValuesSurviveARestart()
	{
		Launch.Fresh();
		Assert.True(PlayerData.newPlayer);
		Assert.True(PlayerData.musicActive && PlayerData.sfxActive);
		string user = PlayerData.GetUserID();
		PlayerData.difficulty = DifficultyEnum.Hard;
		PlayerData.controlScheme = Controls.TAP_AND_DRAG;
		PlayerData.musicActive = false;
		PlayerData.gamePurchased = true;
		PlayerData.GetStat(StatType.GAMES_PLAYED).increase(2);
		PlayerData.SetHighScore(420, "ZED", GameModeEnum.TimeAttack, DifficultyEnum.Medium);

		Launch.Restart();

		// newPlayer is true on the first run only.
		Assert.False(PlayerData.newPlayer);
		Assert.Equal(user, PlayerData.GetUserID());
		Assert.Equal(DifficultyEnum.Hard, PlayerData.difficulty);
		Assert.Equal(Controls.TAP_AND_DRAG, PlayerData.controlScheme);
		Assert.False(PlayerData.musicActive);
		Assert.True(PlayerData.gamePurchased);
		Assert.Equal(2, (int)PlayerData.GetStat(StatType.GAMES_PLAYED).totalValue);
		Assert.Equal("ZED", PlayerData.bestScoresNames[(int)GameModeEnum.TimeAttack][(int)DifficultyEnum.Medium][0]);
	}

	[Fact]
	public void QuittingOnTheStorysOpeningCinematicStillSavesTheMenusSettings()
	{
		// Both launches pass the same temporary file to PlayerPrefs.Reset, and the second launch
		// is expected to read what the first left there.
		string file = Path.GetTempFileName();
		PlayerPrefs.Reset(file);
		Launch.Restart();
		// One difficulty tap from the default Child sets Easy, the value expected after the
		// relaunch.
		Launch.Run("tap button play", "wait 2.5", "tap button difficulty");
		// Story has no play-menu button, so its handler is called directly on the title's
		// TitleManager.
		GameObject.Find("title").GetComponent<TitleManager>().OnButtonPlayStory();
		Assert.Contains("sprite cinematic 1: Cinematic01", Launch.Run("wait 1", "look"));
		// Quitting while the cinematic runs is the case under test.
		Launch.Run("quit");

		PlayerPrefs.Reset(file);
		Launch.Restart();
		Assert.Equal(DifficultyEnum.Easy, PlayerData.difficulty);
		File.Delete(file);
	}
}
