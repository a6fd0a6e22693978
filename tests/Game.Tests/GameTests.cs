using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	static string Look() { return Launch.Run("look"); }

	[Fact]
	public void ClassicStartsWithTheDifficultysRowsAndItsLabels()
	{
		string[] names = { "Child", "Easy", "Medium", "Hard", "Evil" };
		for (int d = 0; d < names.Length; d++)
		{
			Play.Start("button classic", (DifficultyEnum)d);
			string screen = Look();
			Assert.Equal(5 + d, screen.Split('\n').Count(line => line.StartsWith("board ") && line.Any(char.IsDigit)));
			foreach (string label in new[] { "label game mode: Type: Classic", "label difficulty: Difficulty: " + names[d], "label score: SCORE: 0", "label snood used: USED: 0" })
				Assert.Contains(label, screen);
		}
	}

	[Fact]
	public void OneTapAimsWhileHeldAndFiresOnRelease()
	{
		Play.Start("button classic");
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
		Play.SetBoard("000030000", "000030000", "000002000", "000002000", "000002000", "000002000");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_JAKE);
		Launch.Run("wait 3");
		string panel = Look();
		foreach (string figure in new[] { "base: 170", "style: 50", "snoods used: 1", "snoods used bonus: 4900", "clearance bonus: 250", "current round: 5370", "total: 5370" })
			Assert.Contains("score " + figure + "\n", panel);
		Assert.Contains("button button continue", panel);
	}

	[Fact]
	public void BankShotsAndStreaksGiveTheStyleBonus()
	{
		Play.Start("button classic");
		Play.SetBoard("333000007", "200000000");
		Play.Fire(SnoodTypeEnum.SNOOD_TYPE_JAKE, -3.1f, 1f);
		Assert.Equal(1, Play.Gun.numBanksLastFired);
		Assert.Equal(25, Play.Manager.gameStats.styleBonus);
		Assert.Contains("fireSnood, fanfare02 1", Look());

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
		Assert.Equal(0.12f, Play.Gun.energyTarget, 3);
		Assert.Equal(Mathf.Lerp(-1.2f, 1.2f, 0.12f), GameObject.Find("energy").transform.localPosition.x, 3);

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
		string third = Play.Rows().Substring(18, 9);
		Assert.Matches("^000(555|777)000$", third);
	}

	[Fact]
	public void AWildcardExplodesTheGroupsItTouches()
	{
		Play.Start("button classic");
		Play.SetBoard("111122222");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_WILDCARD);
		Assert.StartsWith("111100000000000000", Play.Rows());
	}

	[Fact]
	public void NumbskullsNeverMatchAndFallOnceTheyAreAllThatIsLeft()
	{
		Play.Start("button classic");
		Play.SetBoard("888888888", "888888888");
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_SUNNY);
		Assert.StartsWith("888888888888888888000010000", Play.Rows());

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
		Play.SetBoard(Enumerable.Repeat("123456712", 12).ToArray());
		Play.Gun.energyAmount = Play.Gun.energyTarget = 0.95f;
		Play.FireUp(SnoodTypeEnum.SNOOD_TYPE_SUNNY);
		Assert.Matches("board  8 8 8 8 8 8 8 8 8", Launch.Run("wait 1", "look"));
		string panel = Launch.Run("wait 6", "look");
		Assert.Contains("button button try again", panel);
		Assert.Contains("button button exit", panel);
		Assert.False(Play.Manager.gameStats.won);
	}
}
