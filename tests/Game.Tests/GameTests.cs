/*
 * Plays the game end to end through the text player. Each test opens a game with Play.Start or
 * Launch.Fresh, feeds commands such as press, release, tap, key and wait to Launch.Run, then
 * checks the printed screen, the game's statics and objects found by name. Boards are set and read
 * as nine-digit rows through Play.SetBoard and Play.Rows. The tests share the game's statics and
 * the prefs, which Launch resets and reinitialises, so the assembly runs the tests one at a time.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// The look command prints the current screen as text lines for the assertions to search.
	/// </summary>
	static string Look() { return Launch.Run("look"); }

	[Fact]
	public void ClassicStartsWithTheDifficultysRowsAndItsLabels()
	{
		string[] names = { "Child", "Easy", "Medium", "Hard", "Evil" };
		for (int d = 0; d < names.Length; d++)
		{
			Play.Start("button classic", (DifficultyEnum)d);
			string screen = Look();
			// Counts the board lines that hold a digit, from 5 for Child (d = 0) up to 9 for Evil
			// (d = 4).
			Assert.Equal(5 + d, screen.Split('\n').Count(line => line.StartsWith("board ") && line.Any(char.IsDigit)));
			foreach (string label in new[] { "label game mode: Type: Classic", "label difficulty: Difficulty: " + names[d], "label score: SCORE: 0", "label snood used: USED: 0" })
				Assert.Contains(label, screen);
		}
	}

	[Fact]
	public void OneTapAimsWhileHeldAndFiresOnRelease()
	{
		Play.Start("button classic");
		// A press at x = -2 dragged to x = 2 only aims. An angle below π/2 shows the gun followed
		// the drag, and nothing fires until release.
		Launch.Run("press -2 0", "move 2 0");
		Assert.Equal(0, Play.Manager.gameStats.snoodsUsed);
		Assert.True(Play.Gun.gunAngleRad < Mathf.PI / 2);
		Launch.Run("release", "wait 1.5");
		Assert.Equal(1, Play.Manager.gameStats.snoodsUsed);
		Assert.Contains("label snood used: USED: 1", Look());
	}

	[Fact]
	public void TapAndDragAimsAboveTheLineAndFiresBelowIt()
	{
		Play.Start("button classic", DifficultyEnum.Child, Controls.TAP_AND_DRAG);
		// With tap-and-drag, a press at y = 0 only aims, and the tap at y = -4.5 fires.
		Launch.Run("press 2 0", "release");
		Assert.Equal(0, Play.Manager.gameStats.snoodsUsed);
		Assert.True(Play.Gun.gunAngleRad < Mathf.PI / 2);
		Launch.Run("press 0 -4.5", "release", "wait 1.5");
		Assert.Equal(1, Play.Manager.gameStats.snoodsUsed);
	}

	[Fact]
	public void AMatchExplodesWhatHangsFromItFallsAndAClearedBoardWins()
	{
		Play.Start("button classic");
		// The expected round is 170 + 50 + 4900 + 250 = 5370, and total equals it.
		Play.SetBoard("000030000", "000030000", "000002000", "000002000", "000002000", "000002000");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_JAKE);
		Launch.Run("wait 3");
		string panel = Look();
		foreach (string figure in new[] { "base: 170", "style: 50", "snoods used: 1", "snoods used bonus: 4900", "clearance bonus: 250", "current round: 5370", "total: 5370" })
			Assert.Contains("score " + figure + "\n", panel);
		Assert.Contains("button button continue", panel);
	}

	[Fact]
	public void BankShotsAndStreaksGiveTheStyleBonusAndRemovalsDrainTheEnergy()
	{
		Play.Start("button classic");
		Play.SetBoard("333000007", "200000000");
		// Aimed at x = -3.1, the shot banks once, which is worth a style bonus of 25, and its
		// match drops the energy target to 0.
		Play.Fire(SnoodTypeEnum.SNOOD_TYPE_JAKE, -3.1f, 1f);
		Assert.Equal(1, Play.Gun.numBanksLastFired);
		Assert.Equal(25, Play.Manager.gameStats.styleBonus);
		Assert.Equal(0f, Play.Gun.energyTarget);
		Assert.Contains("fireSnood, fanfare02 1", Look());

		// A second scoring shot adds 75 style, making 100 in all, and shows the stars.
		Play.SetBoard("000030007", "000030000", "000002000");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_JAKE);
		Assert.Equal(25 + 75, Play.Manager.gameStats.styleBonus);
		Assert.True(GameObject.Find("stars container") != null);
	}

	[Fact]
	public void EachShotFillsTheEnergyAndAFullMeterPushesTheBoardDown()
	{
		Play.Start("button classic");
		Play.SetBoard("123412341");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_GEJI);
		// One shot adds 0.12, so the meter sits at Lerp(-1.2, 1.2, 0.12) = -1.2 + 2.4 × 0.12 =
		// -0.912.
		Assert.Equal(0.12f, Play.Gun.energyTarget, 3);
		Assert.Equal(Mathf.Lerp(-1.2f, 1.2f, 0.12f), GameObject.Find("energy").transform.localPosition.x, 3);

		// Starting from 0.9, the next 0.12 passes full. Energy then returns to 0, the vise drops
		// one snood height and a row of zeros leads the board.
		Play.Gun.energyAmount = Play.Gun.energyTarget = 0.9f;
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_GEJI);
		Launch.Run("wait 2");
		Assert.Equal(0f, Play.Gun.energyTarget);
		Assert.Equal(SnoodBoard.STARTING_VISE_OFFSET - GameConstants.SNOOD_HEIGHT, GameObject.Find("vise").transform.position.y, 3);
		Assert.StartsWith("000000000123412341", Play.Rows());
	}

	[Fact]
	public void ARockShakesLooseItsNeighbours()
	{
		Play.Start("button classic");
		Play.SetBoard("111111111", "222222222");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_ROCK);
		Launch.Run("wait 1");
		// The rock removes two 2s (222002222), leaves a third row of zeros and scores 20.
		Assert.StartsWith("111111111222002222000000000", Play.Rows());
		Assert.Equal(20, Play.Manager.gameStats.score);
		string sounds = Look();
		Assert.Contains("stoneRumble", sounds);
		Assert.Contains("rockExplode", sounds);
	}

	[Fact]
	public void AJokerSpreadsAPieceOfABoardTypeAcrossItsRow()
	{
		Play.Start("button classic");
		Play.SetBoard("555555555", "777777777");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_JOKER);
		// Substring(18, 9) is the third row, skipping two rows of nine.
		string third = Play.Rows().Substring(18, 9);
		Assert.Matches("^000(555|777)000$", third);
	}

	[Fact]
	public void AWildcardExplodesTheGroupsItTouches()
	{
		Play.Start("button classic");
		Play.SetBoard("111122222");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_WILDCARD);
		// The wildcard clears the 2s it touches and leaves the second row at zeros, while the four
		// 1s stay.
		Assert.StartsWith("111100000000000000", Play.Rows());
	}

	[Fact]
	public void NumbskullsNeverMatchAndFallOnceTheyAreAllThatIsLeft()
	{
		Play.Start("button classic");
		Play.SetBoard("888888888", "888888888");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_SUNNY);
		// The Sunny matches no 8 and stays as the 1 in the middle of the third row.
		Assert.StartsWith("888888888888888888000010000", Play.Rows());

		// Once the Jake clears the 3s, only 8s remain, and the round is then won with a base of
		// 330.
		Play.SetBoard("888838888", "000030000");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_JAKE);
		Launch.Run("wait 3");
		Assert.Contains("score base: 330", Look());
		Assert.True(Play.Manager.gameStats.won);
	}

	[Fact]
	public void TheBoardReachingTheGunLoses()
	{
		Play.Start("button classic");
		// Twelve full rows and a meter at 0.95 let one shot's push-down reach the gun, and the
		// lost panel follows six seconds later.
		Play.SetBoard(Enumerable.Repeat("123456712", 12).ToArray());
		Play.Gun.energyAmount = Play.Gun.energyTarget = 0.95f;
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_SUNNY);
		Assert.Matches("board  8 8 8 8 8 8 8 8 8", Launch.Run("wait 1", "look"));
		string panel = Launch.Run("wait 6", "look");
		Assert.Contains("button button try again", panel);
		Assert.Contains("button button exit", panel);
		Assert.False(Play.Manager.gameStats.won);
	}

	static void FillHighScores(GameModeEnum mode, DifficultyEnum difficulty)
	{
		// Filling every slot with 1000000 keeps later scores from qualifying, so no name entry
		// stands between a round's end and tapping button continue.
		for (int i = 0; i < AppSettings.NB_HIGHSCORES; i++) PlayerData.SetHighScore(1000000, "TOP", mode, difficulty);
	}

	static void LoseByThePushDown()
	{
		// Repeats the setup of TheBoardReachingTheGunLoses and its 1 + 6 = 7 s of waiting.
		Play.SetBoard(Enumerable.Repeat("123456712", 12).ToArray());
		Play.Gun.energyAmount = Play.Gun.energyTarget = 0.95f;
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_SUNNY);
		Launch.Run("wait 7");
	}

	[Fact]
	public void TimeAttackCountsDownWithInputBlockedThenTheEnergyRisesByTime()
	{
		Play.Start("button time attack");
		Assert.True(GameObject.Find("countdown") != null);
		// The countdown ignores this shot, with 0 used at 2.5 s, and it has lifted the input block
		// by 3.5 s.
		Launch.Run("press -0.03 0", "release", "wait 2.5");
		Assert.Equal(0, Play.Manager.gameStats.snoodsUsed);
		Launch.Run("wait 1");
		Assert.False(Play.Manager.blockUpdateAndInput);

		float before = Play.Gun.energyTarget;
		// The meter rises with time, 0.1 per 10 s. At 0.999, one more second fills it and lowers
		// the vise's destination by one snood height.
		Launch.Run("wait 10");
		Assert.Equal(before + 0.1f, Play.Gun.energyTarget, 2);
		Play.Gun.energyTarget = 0.999f;
		Launch.Run("wait 1");
		Assert.Equal(SnoodBoard.STARTING_VISE_OFFSET - GameConstants.SNOOD_HEIGHT, Play.Board.destYViseOffset, 3);
	}

	[Fact]
	public void PuzzleStartsAtTheDifficultysFirstLayoutAndContinueLoadsTheNext()
	{
		Play.Start("button puzzle");
		Assert.Equal(1, Play.Manager.puzzle.puzzleNumber);
		Assert.StartsWith("111111111111111111011111111111111110", Play.Rows());
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_SUNNY);
		// The win first passes through name entry, and continue then loads puzzle 2, whose first
		// row is all 3s.
		Launch.Run("wait 2", "tap button highscore continue");
		Launch.Run("tap button continue", "wait 0.2");
		Assert.Equal(2, Play.Manager.puzzle.puzzleNumber);
		Assert.StartsWith("333333333", Play.Rows());
	}

	[Fact]
	public void AfterTheDifficultysLastPuzzleItsMessageLeadsBackToTheMenu()
	{
		Play.Start("button puzzle");
		FillHighScores(GameModeEnum.Puzzle, DifficultyEnum.Child);
		// Clearing the board at puzzle 18 makes the next continue show Jake's up-a-level message
		// rather than a layout.
		Play.Manager.puzzle.puzzleNumber = 18;
		Play.Board.RemoveAllSnoods();
		string message = Launch.Run("wait 1", "tap button continue", "look");
		Assert.Matches("jake message: .* up a level\n", message);
		Assert.Contains("button button play\n", Launch.Run("tap button jake continue", "wait 1", "look"));
	}

	[Fact]
	public void TryAgainAfterALostPuzzleReplaysItFromTheScoreBeforeIt()
	{
		Play.Start("button puzzle");
		FillHighScores(GameModeEnum.Puzzle, DifficultyEnum.Child);
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_SUNNY);
		Launch.Run("wait 2", "tap button continue", "wait 0.2");
		// This is the score at the start of puzzle 2. Trying again after losing reloads puzzle 2
		// with the score set back to this value.
		int before = Play.Manager.gameStats.previousTotalScore;
		Assert.True(before > 0);
		LoseByThePushDown();
		Launch.Run("tap button try again", "wait 0.2");
		Assert.Equal(2, Play.Manager.puzzle.puzzleNumber);
		Assert.StartsWith("333333333", Play.Rows());
		Assert.Equal(before, Play.Manager.gameStats.score);
	}

	[Fact]
	public void StoryPlaysItsCinematicsPuzzlesAndMixedBoardsThenReturnsToTheMenu()
	{
		Launch.Fresh("Game");
		// Both first-time notices are marked as shown so that neither stops the story.
		PlayerData.firstTimeInstructionShown = true;
		PlayerData.firstTimeHowToPauseShown = true;
		System.Collections.Generic.List<string> seen = new System.Collections.Generic.List<string>();
		// Polls every 0.1 s, at most 60 times, until a title object appears. Cinematics are
		// recorded by sprite name and skipped with Escape, while boards are recorded by phase.step
		// and kind, then cleared to win.
		for (int i = 0; i < 60 && GameObject.Find("title") == null; i++)
		{
			string screen = Launch.Run("wait 0.1", "look");
			if (GameObject.Find("cinematic manager") != null)
			{
				seen.Add(screen.Split('\n').Single(line => line.StartsWith("sprite cinematic")).Split(' ').Last());
				Launch.Run("key Escape", "wait 0.1");
				continue;
			}
			Story story = Play.Manager.story;
			seen.Add(story.phase + "." + story.step + (story.getBoardType() == 0 ? " puzzle " + Play.Manager.puzzle.puzzleNumber : story.getMixMode() ? " mixed" : " random"));
			Play.Board.RemoveAllSnoods();
			Launch.Run("wait 1");
		}
		// Each of ten phases gives a cinematic and three steps. Phase 0 is random, phase 9 is
		// mixed and the others are puzzle 99 + 3 × phase + step, so phase 1 step 0 is 102 and
		// phase 8 step 2 is 125. Cinematic11 brings the list to 41 entries.
		string[] expected = Enumerable.Range(0, 10).SelectMany(phase => new[] { "Cinematic" + (phase + 1).ToString("00") }
			.Concat(Enumerable.Range(0, 3).Select(step => phase + "." + step + (phase == 0 ? " random" : phase == 9 ? " mixed" : " puzzle " + (99 + phase * 3 + step)))))
			.Append("Cinematic11").ToArray();
		Assert.Equal(expected, seen);
	}

	[Fact]
	public void PauseTogglesTheSoundChangesTracksShowsInstructionsAndResumesOrQuits()
	{
		Play.Start("button classic");
		// Pausing hides the board lines and shows resume and the current track, which the track
		// buttons step from 1 to 2 and back.
		string paused = Launch.Run("key Escape", "look");
		Assert.Contains("button button resume", paused);
		Assert.Contains("label game music: music 1", paused);
		Assert.DoesNotContain("board ", paused);
		Assert.Contains("label game music: music 2", Launch.Run("tap button change music", "look"));
		Assert.Contains("label game music: music 1", Launch.Run("tap button previous track", "look"));
		string quiet = Launch.Run("tap button music", "tap button sfx", "look");
		Assert.Contains("button button music (Off)", quiet);
		Assert.Contains("button button sfx (Off)", quiet);
		Assert.DoesNotContain("music  ", quiet);
		Assert.False(PlayerData.sfxActive);

		Assert.Contains("page 1: page 1", Launch.Run("tap button instructions", "wait 0.1", "look"));
		string back = Launch.Run("tap back button", "wait 0.1", "look");
		Assert.DoesNotContain("page 1", back);
		Assert.Contains("button button resume", back);
		string playing = Launch.Run("tap button resume", "look");
		Assert.Contains("board ", playing);
		Assert.DoesNotContain("button button resume", playing);

		Assert.Contains("button button play\n", Launch.Run("key Escape", "tap button quit", "wait 1", "look"));
	}

	[Fact]
	public void PausingSavesTheGameAndResumeRebuildsItUntilPlayGoesOn()
	{
		Play.Start("button classic", DifficultyEnum.Hard);
		// Notes what a save must restore: the rows, the two waiting snoods, the energy and a score
		// forced to 500.
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_SUNNY);
		string board = Play.Rows();
		SnoodTypeEnum inGun = Play.Gun.snoodNextToFire.type, onDeck = Play.Gun.snoodOnDeck.type;
		float energy = Play.Gun.energyTarget;
		Play.Manager.gameStats.score = 500;
		// A score of 500 qualifies on Hard, so quitting opens name entry. Typing A then Escape
		// stores A as the top name and goes to the menu.
		Assert.Contains("button button highscore continue", Launch.Run("key Escape", "tap button quit", "wait 1", "look"));
		Assert.Contains("button button play\n", Launch.Run("tap kA", "key Escape", "wait 1", "look"));
		Assert.Equal("A", PlayerData.bestScoresNames[(int)GameModeEnum.Classic][(int)DifficultyEnum.Hard][0]);

		// Play offers the saved game paused. After resume, every noted value, the one shot used
		// and Hard difficulty return, and the save flag is cleared.
		Assert.Contains("button button resume", Launch.Run("tap button play", "wait 2.5", "look"));
		Launch.Run("tap button resume", "wait 0.2");
		Assert.Equal(board, Play.Rows());
		Assert.Equal(inGun, Play.Gun.snoodNextToFire.type);
		Assert.Equal(onDeck, Play.Gun.snoodOnDeck.type);
		Assert.Equal(energy, Play.Gun.energyTarget);
		Assert.Equal(1, Play.Manager.gameStats.snoodsUsed);
		Assert.Equal(500, Play.Manager.gameStats.score);
		Assert.Equal(DifficultyEnum.Hard, Play.Manager.options.difficulty);
		Assert.False(PlayerPrefsEx.GetBool(GameManager.KEY_VALID_SAVE_GAME));
	}

	[Fact]
	public void AGamePausedWhileItsClearedBoardsCeilingRisesResumesIntoTheWin()
	{
		Play.Start("button classic", DifficultyEnum.Hard);
		// The board is cleared while the pushDown ceiling moves. The resumed save must log no
		// exception and still reach the won panel; Launch.Logged captures the standard error that
		// Debug.Log writes to.
		Play.Board.pushDown();
		Launch.Run("wait 1");
		Play.Board.RemoveAllSnoods();
		Launch.Run("key Escape", "tap button quit", "wait 1", "tap button play", "wait 2.5");
		Assert.DoesNotContain("Exception", Launch.Logged("tap button resume", "wait 1"));
		Assert.Contains("button button continue", Launch.Run("look"));
	}

	[Fact]
	public void AQualifyingScoreTakesANameThenShowsTheScorePanel()
	{
		Play.Start("button classic");
		Play.Manager.gameStats.score = 1234;
		LoseByThePushDown();
		// BACK deletes the B and SPACE adds a blank, giving "A C". Of the twelve Z taps only seven
		// fit, capping the name at 3 + 7 = 10 characters.
		Assert.Contains("highscore name: A C", Launch.Run("tap kA", "tap kB", "tap kBACK", "tap kSPACE", "tap kC", "look"));
		Launch.Run(Enumerable.Repeat("tap kZ", 12).ToArray());
		Assert.Contains("highscore name: A CZZZZZZZ\n", Look());

		string panel = Launch.Run("tap button highscore continue", "look");
		Assert.Equal(8, panel.Split('\n').Count(line => line.StartsWith("text   game overview/score ")));
		Assert.Contains("score total: 1234", panel);
		Assert.Equal("A CZZZZZZZ", PlayerData.bestScoresNames[(int)GameModeEnum.Classic][(int)DifficultyEnum.Child][0]);

		// Try again restarts with score and shots at 0, and after a second loss, exit returns to
		// the menu.
		string again = Launch.Run("tap button try again", "wait 0.2", "look");
		Assert.Contains("label snood used: USED: 0", again);
		Assert.Equal(0, Play.Manager.gameStats.score);
		LoseByThePushDown();
		Launch.Run("tap button highscore continue");
		Assert.Contains("button button play\n", Launch.Run("tap button exit", "wait 1", "look"));
	}

	[Fact]
	public void EscapeOnTheEndPanelsSavesTheDefaultNameThenLeaves()
	{
		Play.Start("button classic");
		Play.Manager.gameStats.score = 99;
		LoseByThePushDown();
		// Escape on name entry stores the default name and shows the lost panel, and a second
		// Escape leaves for the menu.
		Assert.Contains("button button try again", Launch.Run("key Escape", "look"));
		Assert.Equal(HighscoreEntryManager.GetLastEnteredName(), PlayerData.bestScoresNames[(int)GameModeEnum.Classic][(int)DifficultyEnum.Child][0]);
		Assert.Contains("button button play\n", Launch.Run("key Escape", "wait 1", "look"));
	}

	[Fact]
	public void AWonRoundContinuesOneDifficultyHigherUpToEvil()
	{
		Play.Start("button classic", DifficultyEnum.Hard);
		Play.Board.RemoveAllSnoods();
		Assert.Contains("button button continue", Launch.Run("wait 1", "look"));
		// Continuing after a Hard win gives Evil with 9 rows, and winning on Evil stays on Evil.
		string evil = Launch.Run("tap button continue", "wait 0.2", "look");
		Assert.Contains("label difficulty: Difficulty: Evil", evil);
		Assert.Equal(9, evil.Split('\n').Count(line => line.StartsWith("board ") && line.Any(char.IsDigit)));

		Play.Board.RemoveAllSnoods();
		Assert.Contains("label difficulty: Difficulty: Evil", Launch.Run("wait 1", "key Escape", "wait 0.2", "look"));
		Assert.Equal(DifficultyEnum.Evil, Play.Manager.options.getInGameDifficulty());
	}

	[Fact]
	public void TheFirstGameOpensTheInstructionsAndTheSecondWaitsOnThePauseTip()
	{
		Launch.Fresh();
		string first = Launch.Run("tap button play", "wait 2.5", "tap button classic", "wait 0.2", "look");
		Assert.Contains("page 1: page 1", first);
		Assert.Contains("board ", first);
		Launch.Run("tap back button", "key Escape", "tap button quit", "wait 1");

		string second = Launch.Run("tap button play", "wait 2.5", "tap button classic", "wait 0.2", "look");
		// The second game shows the pause tip and ignores shots until jake continue is tapped.
		Assert.Contains("jake message: Tip: Use the BACK button to pause the game", second);
		Launch.Run("press -0.03 0", "release", "wait 1.5");
		Assert.Equal(0, Play.Manager.gameStats.snoodsUsed);
		Assert.Contains("board ", Launch.Run("tap button jake continue", "look"));
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_SUNNY);
		Assert.Equal(1, Play.Manager.gameStats.snoodsUsed);
	}

	[Fact]
	public void NewGamesLevelEndsAndScreensReachTheAnalytics()
	{
		Play.Start("button puzzle");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_SUNNY);
		// A won puzzle, its continue and the instructions page must each reach both the Flurry
		// calls and the Google hits.
		Launch.Run("wait 2", "tap button highscore continue", "tap button continue", "wait 0.2", "key Escape", "tap button instructions");
		Assert.Contains("timed event Game {Difficulty=Child, Mode=Puzzle, Snood Set=Classic, Retrying=False}", FlurryAndroid.calls);
		Assert.Contains(FlurryAndroid.calls, call => call.StartsWith("event Level {Difficulty=Child, Mode=Puzzle, Win=True, Score=") && call.EndsWith("Level=Puzzle 1}"));
		Assert.Contains("event /screen/game/instructions", FlurryAndroid.calls);

		System.Collections.Generic.List<string> hits = GameObject.Find("analytics").GetComponent<Google>().hits;
		Assert.Contains(hits, hit => hit.EndsWith("t=pageview&dp=/game/Puzzle/Child"));
		Assert.Contains(hits, hit => hit.EndsWith("t=pageview&dp=/level/Puzzle/Child/Puzzle 1/True"));
		Assert.Contains(hits, hit => hit.Contains("t=event&ec=LevelPlayed&ea=Won&el=Puzzle-Child-Puzzle1&ev=1"));
		Assert.Contains(hits, hit => hit.EndsWith("t=pageview&dp=/screen/game/instructions"));
	}

	[Fact]
	public void TheScreenFitScriptsRunInTheirScenes()
	{
		Launch.Fresh();
		Vector3 center = GameObject.Find("button about").GetComponent<BoxCollider>().center;
		Assert.Equal(0f, center.x, 3);
		Assert.Equal(0f, center.y, 3);
		Launch.Run("tap button unlock", "wait 0.1");
		Assert.Equal(960, GameObject.Find("UI Root").GetComponent<UIRoot>().manualHeight);
		// Dividing the poem's screen point by the screen size gives a 0..1 fraction, which must
		// fall inside the viewport camera's rect.
		Rect view = GameObject.Find("viewport camera").GetComponent<Camera>().rect;
		Vector3 poem = Camera.main.WorldToScreenPoint(GameObject.Find("poem").transform.position);
		Assert.True(view.x >= 0f && view.y >= 0f && view.x + view.width <= 1f && view.y + view.height <= 1f);
		Assert.InRange(view.width, 0.5f, 1f);
		Assert.InRange(poem.x / Screen.width, view.x, view.x + view.width);
		Assert.InRange(poem.y / Screen.height, view.y, view.y + view.height);

		Play.Start("button classic");
		// In the game scene, the main and status bar cameras both get size 4.8, and the status bar
		// camera sits at y = -0.32.
		Assert.Equal(4.8f, Camera.main.orthographicSize, 3);
		Camera statusBar = GameObject.Find("status bar camera").GetComponent<Camera>();
		Assert.Equal(4.8f, statusBar.orthographicSize, 3);
		Assert.Equal(-0.32f, statusBar.transform.position.y, 3);
	}
}
