/*
 * Drives the title menu through text commands and checks the results. Each test starts with
 * Launch.Fresh, then sends taps, keys and waits to Launch.Run. It checks the text of a "look"
 * dump, the analytics calls collected in FlurryAndroid.calls, and PlayerData. Waits after a tap
 * give a sliding menu or a loading screen time to finish, because input sent sooner is refused and
 * reported as blocked. Launch.Restart starts the game again on the saved data, which is how the
 * tests check what is kept between runs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Returns the look dump alone, with no input sent before it.
	/// </summary>
	static string Look() { return Launch.Run("look"); }

	[Fact]
	public void StartShowsTheMenuLogsTheSessionAndReadiesTheStore()
	{
		Launch.Fresh();
		string menu = Look();
		foreach (string button in new[] { "button play", "button instructions", "button highscore", "button about", "button unlock" })
			Assert.Contains("button " + button + "\n", menu);
		string user = "user id " + PlayerData.GetUserID();
		// A first launch logs exactly these five calls in this order, with a zero-hour gap and the
		// New Player event.
		Assert.Equal(new[] { "session start", user, "event Daily Player Active", "event Play Session {Time since last (h)=0}", "event New Player" }, FlurryAndroid.calls);
		Assert.True(GameStore_Controller.ins.IsReady());
		Assert.Equal("$2.99", IAPItemMaster.iapFullGame.providerData.price);

		Launch.Run("quit");
		Launch.Restart();
		// Equal rather than Contains requires the list to hold only this launch's calls. An
		// immediate restart after quit logs the session and the user but no daily, play-session or
		// new-player event.
		Assert.Equal(new[] { "session start", user }, FlurryAndroid.calls);
	}

	[Fact]
	public void TheGapSinceTheLastPlayDecidesTheDailyAndSessionEvents()
	{
		Launch.Fresh();
		// A gap of 26.5 hours is reported as 26 whole hours, and a gap this long also logs the
		// daily event.
		PlayerData.lastTimePlayed = DateTime.Now.AddHours(-26.5).Ticks;
		Launch.Restart();
		Assert.Contains("event Daily Player Active", FlurryAndroid.calls);
		Assert.Contains("event Play Session {Time since last (h)=26}", FlurryAndroid.calls);

		// A 40-minute gap reports 0 hours: the play-session event is still logged but the daily
		// one is not.
		PlayerData.lastTimePlayed = DateTime.Now.AddMinutes(-40).Ticks;
		Launch.Restart();
		Assert.DoesNotContain("event Daily Player Active", FlurryAndroid.calls);
		Assert.Contains("event Play Session {Time since last (h)=0}", FlurryAndroid.calls);
	}

	[Fact]
	public void PlaySlidesThePlayMenuInAndBackReturns()
	{
		Launch.Fresh();
		// Waiting 2.5 seconds lets the slide finish; a tap sent during the slide is blocked, as
		// the input test below shows.
		string play = Launch.Run("tap button play", "wait 2.5", "look");
		Assert.DoesNotContain("button button play\n", play);
		foreach (string line in new[] { "sprite label snood set: Classic", "sprite label difficulty: child", "sprite label controls: AimAndFire",
			"button button classic", "button button time attack", "button button puzzle", "button button play back" })
			Assert.Contains(line, play);
		// Story has no button on the play menu; the cinematic test in PlayerDataTests calls
		// TitleManager.OnButtonPlayStory directly instead.
		Assert.DoesNotContain("button story", play);

		string menu = Launch.Run("tap button play back", "wait 1.5", "look");
		// Back brings the title buttons back and removes the mode buttons.
		Assert.Contains("button button play\n", menu);
		Assert.DoesNotContain("button button classic", menu);
	}

	[Fact]
	public void AboutShowsTheCreditsAndBackReturns()
	{
		Launch.Fresh();
		string credits = Launch.Run("tap button about", "wait 1", "look");
		Assert.Contains("credits text: Credits", credits);
		Assert.DoesNotContain("button button play\n", credits);
		Assert.Contains("button button play\n", Launch.Run("tap button credits back", "wait 0.5", "look"));
	}

	[Fact]
	public void OptionsStepTheirLabelsToggleTheSoundAndAreKept()
	{
		Launch.Fresh();
		Launch.Run("tap button play", "wait 2.5");
		// The set toggles from the default Classic to New.
		Assert.Contains("label snood set: New", Launch.Run("tap button snood set", "look"));
		// Difficulty starts at child, so six taps step through easy, medium, hard and evil, wrap
		// to child, and end on easy. Easy is the value checked after the restart.
		foreach (string difficulty in new[] { "easy", "medium", "hard", "evil", "child", "easy" })
			Assert.Contains("label difficulty: " + difficulty, Launch.Run("tap button difficulty", "look"));
		Assert.Contains("label controls: AimThenFire", Launch.Run("tap button controls", "look"));
		Assert.Contains("label controls: AimAndFire", Launch.Run("tap button controls", "look"));
		// A third controls tap leaves AimThenFire, and the music and sounds taps turn both off.
		Launch.Run("tap button controls", "tap music", "tap sounds", "look");

		// Tapping the set back to Classic checks the off state. "music  " with two spaces begins a
		// playing track's line, as "music  music 1" below shows, and "sounds buttonClick" is the
		// tap's click.
		string off = Launch.Run("tap button snood set", "look");
		Assert.DoesNotContain("music  ", off);
		Assert.DoesNotContain("sounds buttonClick", off);

		Launch.Run("quit");
		// After quit and restart, every option set above is read back, with music and sounds both
		// shown as (Off) and no track playing.
		Launch.Restart();
		string kept = Launch.Run("tap button play", "wait 2.5", "look");
		foreach (string line in new[] { "label snood set: Classic", "label difficulty: easy", "label controls: AimThenFire", "button music (Off)", "button sounds (Off)" })
			Assert.Contains(line, kept);
		Assert.DoesNotContain("music  ", kept);

		// Turning both back on makes the next tap play the click and starts music 1.
		string on = Launch.Run("tap music", "tap sounds", "tap button snood set", "look");
		Assert.Contains("music  music 1", on);
		Assert.Contains("sounds buttonClick", on);
	}

	[Fact]
	public void InstructionsTurnTheirPagesAndCloseBackToTheMenu()
	{
		Launch.Fresh();
		string first = Launch.Run("tap button instructions", "wait 1", "look");
		Assert.Contains("page 1: page 1", first);
		Assert.Contains("button back button", first);
		// The first page offers back instead of previous, and the second page offers previous
		// instead of back.
		Assert.DoesNotContain("button previous button", first);
		string second = Launch.Run("tap next button", "look");
		Assert.Contains("page 2: page 2", second);
		Assert.Contains("button previous button", second);
		Assert.DoesNotContain("button back button", second);
		Assert.Contains("page 1: page 1", Launch.Run("tap previous button", "look"));

		// From page 1, three next taps go past the last page and close the instructions, leaving
		// the title menu.
		string menu = Launch.Run("tap next button", "tap next button", "tap next button", "wait 1", "look");
		Assert.DoesNotContain("page ", menu);
		Assert.Contains("button button play\n", menu);
	}

	[Fact]
	public void TheStandaloneInstructionsGoBackToTheTitleMenu()
	{
		// This run starts in the instructions instead of the title, and their back button still
		// leads to the title menu.
		Launch.Fresh("Instructions");
		Assert.Contains("page 1: page 1", Look());
		Assert.Contains("button button play\n", Launch.Run("tap back button", "wait 1", "look"));
	}

	[Fact]
	public void HighScoresShowEachTabAndResetAsksFirst()
	{
		Launch.Fresh();
		// One score per mode keeps the classic and puzzle tabs apart.
		PlayerData.SetHighScore(500, "ANN", GameModeEnum.Classic, DifficultyEnum.Child);
		PlayerData.SetHighScore(700, "BOB", GameModeEnum.Puzzle, DifficultyEnum.Evil);
		string classic = Launch.Run("tap button highscore", "wait 1", "look");
		Assert.Contains("child 1/score: 500", classic);
		Assert.Contains("child 1/name: ANN", classic);
		// Fifteen score lines are five difficulties times three ranks each.
		Assert.Equal(15, classic.Split('\n').Count(line => line.Contains("/score: ")));

		string puzzle = Launch.Run("tap button puzzle", "look");
		Assert.Contains("button button puzzle (On)", puzzle);
		Assert.Contains("button button classic (Off)", puzzle);
		Assert.Contains("evil 1/score: 700", puzzle);
		// The puzzle tab shows only puzzle scores, so child in puzzle is still 0.
		Assert.Contains("child 1/score: 0", puzzle);

		// Reset first asks yes or no: no leaves the scores, and yes clears them in the stored
		// table as well.
		Assert.Contains("button button yes", Launch.Run("tap button reset", "look"));
		Assert.Contains("evil 1/score: 700", Launch.Run("tap button no", "look"));
		Assert.Contains("evil 1/score: 0", Launch.Run("tap button reset", "tap button yes", "look"));
		Assert.Equal(0, PlayerData.bestScores[(int)GameModeEnum.Puzzle][(int)DifficultyEnum.Evil][0]);

		Assert.Contains("button button play\n", Launch.Run("tap button done", "wait 1", "look"));
	}

	[Fact]
	public void UnlockShowsThePriceAndAPurchaseFailsUnpaid()
	{
		Launch.Fresh();
		Assert.Contains("price: Only $2.99!", Launch.Run("tap button unlock", "look"));
		// This tap comes before the unlock screen has loaded, so it is blocked and no purchase
		// attempt is logged.
		Launch.Run("tap button purchase");
		Assert.DoesNotContain("event monetization {name=attempt-fullgame2}", FlurryAndroid.calls);

		// After a second the tap goes through; with no paid purchase set up, it fails and the game
		// stays locked.
		string failed = Launch.Run("wait 1", "tap button purchase", "look");
		Assert.Contains("poem: Purchase couldn't be completed. Please try again later.", failed);
		Assert.False(PlayerData.gamePurchased);

		string menu = Launch.Run("tap button back", "tap button play", "wait 2.5", "look");
		Assert.DoesNotContain("price:", menu);
		Assert.Contains("button button classic", menu);
	}

	[Fact]
	public void APaidPurchaseUnlocksTheGame()
	{
		Launch.Fresh();
		Launch.Run("tap button unlock", "wait 1");
		// Only the next purchase succeeds, so it is set right before the tap.
		GoogleIAB.SucceedNextPurchase();
		string thanks = Launch.Run("tap button purchase", "look");
		Assert.Contains("sprite title: thankyou", thanks);
		Assert.Contains("poem: YOU ROCK!", thanks);
		Assert.DoesNotContain("button button purchase", thanks);
		Assert.True(PlayerData.gamePurchased);
		Assert.DoesNotContain("button button unlock", Launch.Run("tap button back", "tap button play", "wait 2.5", "look"));
	}

	[Fact]
	public void ResumeShowsOnlyWhileASavedGameIsValid()
	{
		Launch.Fresh();
		Assert.DoesNotContain("button button resume", Launch.Run("tap button play", "wait 2.5", "look"));
		// Setting the saved-game flag alone is enough; leaving and re-entering the play menu
		// rebuilds it with resume.
		PlayerPrefsEx.SetBool(GameManager.KEY_VALID_SAVE_GAME, true);
		Assert.Contains("button button resume", Launch.Run("tap button play back", "wait 1.5", "tap button play", "wait 2.5", "look"));
	}

	[Fact]
	public void MenuInputIsBlockedWhileTheMenuSlidesOrAScreenLoads()
	{
		Launch.Fresh();
		// Run returns only the blocked notice, because the instructions tap lands while the play
		// menu slides in.
		Assert.Equal("input blocked: button instructions\n", Launch.Run("tap button play", "tap button instructions"));
		// After the slide, a back tap passes and prints nothing; the empty string shows no input
		// was blocked.
		Assert.Equal("", Launch.Run("wait 2.5", "tap button play back", "wait 2"));
		// Music is refused while the high-score screen loads, and likewise after done while the
		// unlock screen loads.
		Assert.Equal("input blocked: music\n", Launch.Run("tap button highscore", "tap music"));
		Assert.Equal("input blocked: music\n", Launch.Run("wait 1", "tap button done", "wait 1", "tap button unlock", "tap music"));
	}

	[Fact]
	public void EscapeBacksOutOfEachScreenAndQuitsFromTheBareMenu()
	{
		Launch.Fresh();
		Assert.Contains("button button play\n", Launch.Run("tap button about", "wait 1", "key Escape", "wait 0.5", "look"));
		Assert.Contains("button button play\n", Launch.Run("tap button play", "wait 2.5", "key Escape", "wait 1.5", "look"));
		Assert.DoesNotContain("page 1", Launch.Run("tap button instructions", "wait 1", "key Escape", "wait 1", "look"));
		// Escape works on the unlock screen at once, without the wait its taps need.
		Assert.DoesNotContain("price:", Launch.Run("tap button unlock", "key Escape", "look"));
		// At the reset prompt, Escape closes only the prompt and the high-score screen stays; the
		// next Escape leaves it.
		Assert.Contains("button button reset", Launch.Run("tap button highscore", "wait 1", "tap button reset", "key Escape", "look"));
		Assert.Contains("button button play\n", Launch.Run("key Escape", "wait 1", "look"));
		// Only Escape on the bare title menu quits.
		Assert.False(Engine.quit);
		Launch.Run("key Escape");
		Assert.True(Engine.quit);
	}
}
