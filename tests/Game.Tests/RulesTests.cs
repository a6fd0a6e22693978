/*
 * Checks game rules on a running game started through Play. It covers hex neighbours and same-type
 * groups, pieces cut off from the top falling, score bonuses, pushing the board down, and the
 * saved board string. It also covers puzzle numbering, in-game difficulty, snood sets and
 * blinking. Play.SetBoard loads nine-character rows in the saved format, padded to 13 rows, and
 * recalculates the board before each check.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the game's jobs rest on, checked on a running game.</summary>
public class RulesTests
{
	/// <summary>
	/// Takes the column first, then the row.
	/// </summary>
	static Snood At(int col, int row) { return Play.Board.getSnood(col, row); }

	[Fact]
	public void NeighboursFollowTheHexRowsAndTouchingPiecesOfAKindFormOneGroup()
	{
		Play.Start("button classic");
		// Type 1 fills (0,0), (2,0), (0,1) and (1,1), and type 2 sits alone at (8,0).
		Play.SetBoard("101000002", "110000000");
		Assert.True(At(0, 1).isNeighbor(At(0, 0)));
		Assert.True(At(0, 1).isNeighbor(At(1, 1)));
		// Row 1 sits half a cell to the right of row 0, so (1,1) touches (2,0) but not (0,0).
		Assert.True(At(1, 1).isNeighbor(At(2, 0)));
		Assert.False(At(1, 1).isNeighbor(At(0, 0)));
		// A piece is not its own neighbour.
		Assert.False(At(0, 0).isNeighbor(At(0, 0)));

		// (1,1) links (0,1) and (2,0), so all four type-1 pieces share one group object.
		Assert.Equal(4, At(0, 0).group.Count);
		Assert.Same(At(0, 0).group, At(2, 0).group);
		Assert.Single(At(8, 0).group);
	}

	[Fact]
	public void PiecesCutOffFromTheTopFallUnlessTheyStartedOnTheBoard()
	{
		Play.Start("button classic");
		Play.Board.RemoveAllSnoods();
		// The board is loaded without SetBoard so the starter flag can be set before the board is
		// recalculated. Row 1 is empty, which cuts off the pieces at (1,2) and (5,2).
		Play.Board.updateFromString("100000000000000000020003000".PadRight(117, '0'));
		At(5, 2).starterSnood = true;
		// The returned 1 matches the single piece set falling, while the starter piece stays in
		// the board.
		Assert.Equal(1, Play.Field.recalculateBoardLists());
		Assert.Equal(SnoodStateEnum.SNOOD_STATE_FALLING, At(1, 2).state);
		Assert.Equal(SnoodStateEnum.SNOOD_STATE_IN_BOARD, At(5, 2).state);
		Launch.Run("wait 1");
		// A second later, row 2 holds only the starter piece.
		Assert.StartsWith("100000000000000000000003000", Play.Rows());
	}

	[Fact]
	public void ACutOffMagicPieceFallsIntoTheGun()
	{
		Play.Start("button classic");
		// The piece in row 2 has nothing linking it to the top.
		Play.SetBoard("100000000", "000000000", "000090000");
		Launch.Run("wait 2");
		// The cut-off piece leaves the board, and the gun's next piece is a rock.
		Assert.Equal(SnoodTypeEnum.SNOOD_TYPE_ROCK, Play.Gun.snoodNextToFire.type);
		Assert.StartsWith("100000000000000000000000000", Play.Rows());
	}

	[Fact]
	public void BonusesFollowTheDifficultyTheShotsAndTheResult()
	{
		Play.Start("button classic");
		GameStats stats = Play.Manager.gameStats;
		stats.snoodsUsed = 10;
		// Ten shots give 4000 at Child and 8000 at Evil; 95 shots drop the bonus to 100.
		Assert.Equal(4000, stats.getSnoodsUsedBonus());
		Play.Manager.options.setInGameDifficulty(DifficultyEnum.Evil);
		Assert.Equal(8000, stats.getSnoodsUsedBonus());
		stats.snoodsUsed = 95;
		Assert.Equal(100, stats.getSnoodsUsedBonus());

		stats.score = 300;
		stats.styleBonus = 25;
		stats.previousTotalScore = 1000;
		stats.setWinOrLose(true);
		// A win adds the 100 shots bonus and a further 250 to score and style, and GetFinalScore
		// adds the previous total. A loss keeps only score plus style, which is 325.
		Assert.Equal(300 + 25 + 100 + 250, stats.totalScore);
		Assert.Equal(1000 + 300 + 25 + 100 + 250, stats.GetFinalScore());
		stats.setWinOrLose(false);
		Assert.Equal(325, stats.totalScore);
	}

	[Fact]
	public void RocksAddNoEnergyAndAPushMovesEveryPieceDownARow()
	{
		Play.Start("button classic");
		Play.SetBoard("123412347");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_ROCK);
		// A rock fired into the row leaves the energy target at 0.
		Assert.Equal(0f, Play.Gun.energyTarget);

		float top = Play.Board.getYPosition(0, 0);
		Play.Board.pushDown();
		Launch.Run("wait 2");
		// pushDown lowers both the row position and each piece by one snood height, compared to
		// three decimal places.
		Assert.Equal(top - GameConstants.SNOOD_HEIGHT, Play.Board.getYPosition(0, 0), 3);
		Assert.Equal(top - GameConstants.SNOOD_HEIGHT, At(8, 0).transform.position.y, 3);
	}

	[Fact]
	public void TheSavedBoardStringRoundTripsWithTheRowsAPushAdded()
	{
		Play.Start("button classic");
		Play.SetBoard("123456789", ":;1234567", "000001000");
		Play.Board.pushDown();
		Launch.Run("wait 1");
		string saved = Play.Rows();
		// The push adds an empty top row, so the saved string begins with nine zeros before the
		// three loaded rows.
		Assert.StartsWith("000000000123456789:;1234567000001000000", saved);

		Play.Board.RemoveAllSnoods();
		// Resetting the vise offset first shows that loading the string alone restores the push:
		// the offset ends one snood height below the start.
		Play.Board.destYViseOffset = Play.Board.yViseOffset = SnoodBoard.STARTING_VISE_OFFSET;
		Play.Board.updateFromString(saved);
		Assert.Equal(saved, Play.Rows());
		Assert.Equal(SnoodBoard.STARTING_VISE_OFFSET - GameConstants.SNOOD_HEIGHT, Play.Board.yViseOffset, 3);
	}

	[Fact]
	public void EachDifficultyHasItsOwnEighteenPuzzlesAndOnlyPuzzleModeRunsOut()
	{
		Play.Start("button puzzle");
		Puzzle puzzle = Play.Manager.puzzle;
		// Each difficulty's puzzles start 18 numbers apart.
		int[] starts = { 1, 19, 37, 55, 73 };
		for (int d = 0; d < starts.Length; d++)
		{
			Play.Manager.options.setDifficulty((DifficultyEnum)d);
			puzzle.resetPuzzleNumber();
			Assert.Equal(starts[d], puzzle.puzzleNumber);
			// start+16 is the 17th puzzle. One more step reaches the 18th, after which there is no
			// next puzzle and puzzle mode is over.
			puzzle.puzzleNumber = starts[d] + 16;
			Assert.True(puzzle.hasNextPuzzle());
			Assert.True(puzzle.nextPuzzle());
			Assert.False(puzzle.hasNextPuzzle());
			Assert.False(puzzle.nextPuzzle());
			Assert.True(puzzle.puzzleIsGameOver());
		}
		Play.Manager.options.mode = GameModeEnum.Classic;
		// Classic mode at the same last puzzle number still has a next one.
		Assert.True(puzzle.hasNextPuzzle());
	}

	[Fact]
	public void InGameDifficultyAddsTheGamesWithoutRestartingAndStoryPlaysEasy()
	{
		Play.Start("button classic", DifficultyEnum.Medium);
		Options options = Play.Manager.options;
		Play.Manager.numGamesWithoutRestarting = 1;
		// Medium plus one game without restarting gives Hard, and five games stop at Evil,
		// TimeAttack included.
		Assert.Equal(DifficultyEnum.Hard, options.getInGameDifficulty());
		Play.Manager.numGamesWithoutRestarting = 5;
		Assert.Equal(DifficultyEnum.Evil, options.getInGameDifficulty());
		options.mode = GameModeEnum.TimeAttack;
		Assert.Equal(DifficultyEnum.Evil, options.getInGameDifficulty());
		options.mode = GameModeEnum.Story;
		// Story plays Easy at this count.
		Assert.Equal(DifficultyEnum.Easy, options.getInGameDifficulty());
		options.mode = GameModeEnum.Puzzle;
		options.setInGameDifficulty(DifficultyEnum.Evil);
		// Puzzle keeps the chosen Medium: neither the game count nor setInGameDifficulty(Evil)
		// moves it.
		Assert.Equal(DifficultyEnum.Medium, options.getInGameDifficulty());
	}

	[Fact]
	public void TheChosenSnoodSetReachesThePiecesBuilt()
	{
		foreach (SnoodSet set in new[] { SnoodSet.Classic, SnoodSet.New })
		{
			Play.Start("button classic", DifficultyEnum.Child, Controls.ONE_TAP, set);
			// Every board piece and both gun pieces carry the chosen set.
			Snood[] pieces = Play.Board.snoodArray.Where(s => s != null).Append(Play.Gun.snoodNextToFire).Append(Play.Gun.snoodOnDeck).ToArray();
			Assert.All(pieces, piece => Assert.Equal(set, piece.snoodSet));
			// The energy meter sits at -1.2 for Classic and -1.1 for New.
			Assert.Equal(set == SnoodSet.Classic ? -1.2f : -1.1f, GameObject.Find("energy").transform.localPosition.x, 3);
		}
		// The loop ended on the New set. A rock fired into two full rows then plays the bomb
		// rumble and explosion sounds.
		Play.SetBoard("111111111", "222222222");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_ROCK);
		string sounds = Launch.Run("wait 1", "look");
		Assert.Contains("bombRumble", sounds);
		Assert.Contains("bombExplode", sounds);
	}

	[Fact]
	public void NeutralAndWorriedPiecesBlinkWhileHappyOnesHoldTheirPose()
	{
		Play.Start("button classic");
		Play.SetBoard("123000000");
		At(0, 0).mood = SnoodMoodEnum.SNOOD_MOOD_NEUTRAL;
		At(1, 0).mood = SnoodMoodEnum.SNOOD_MOOD_WORRIED;
		At(2, 0).mood = SnoodMoodEnum.SNOOD_MOOD_HAPPY;
		// After 0.05 seconds the neutral and worried pieces are blinking, but the happy one is
		// not.
		Launch.Run("wait 0.05");
		Assert.True(At(0, 0).blinking);
		Assert.True(At(1, 0).blinking);
		Assert.False(At(2, 0).blinking);
	}
}
