/*
 * Tracks one player's score parts for a game and combines them into totals. The constructor and
 * startGame zero the per-round counters. setWinOrLose turns the round into totalScore by adding a
 * completion bonus and a difficulty-based bonus for using few shots. For time attack,
 * setPreviousStats snapshots the totals so that resetToPreviousStats can roll back a retried
 * round, and GetFinalScore adds the snapshot on top. Opponent figures are accepted only in
 * multiplayer games.
 */
using UnityEngine;

public class GameStats {

	public const int COMPLETION_BONUS = 250;

	public int snoodsUsed;
	public int score;
	public int styleBonus;
	public int snoodsTeleported;
	public int snoodsReleased;
	
	public int totalScore;
	
	public int maxStyleBonus;
	
	public int snoodsUsedBonus;
	public int completionBonus;
	
	//saved scores for when the player can reset without losing progress (time attack)
	public int previousScore;
	public int previousStyleBonus;
	public int previousTotalScore;
	public int previousSnoodsUsed;
	public int previousSnoodsUsedBonus;
	public int previousCompletionBonus;

	public int opponentScore;
	public int opponentStyleBonus;
	public int opponentSnoodsUsed;
	public int opponentSnoodsUsedBonus;
	public int opponentTotalScore;

	public float timeStamp;

	public bool won;	
	
	public bool haveOpponentScore;
	
	public bool hasBeenRegistered;
	
	public bool youWonChallenge;
	public bool opponentWonChallenge;
	
	private GameManager gameManager;
	
	public GameStats(GameManager gameManager){
		this.gameManager = gameManager;
		this.startGame();
		this.score = 0;
		this.completionBonus = 0;
		
		this.haveOpponentScore = false;
		this.hasBeenRegistered = false;
	}
	
	/// <summary>
	/// Clears only the per-round counters; score, totalScore and the previous* snapshot survive, so
	/// a new round can continue an existing score.
	/// </summary>
	public void startGame(){
		this.timeStamp = 0;
		this.snoodsUsed = 0;
		this.styleBonus = 0;
		this.snoodsTeleported = 0;
		this.snoodsReleased = 0;
		this.maxStyleBonus = 0;
	}
	
	public void resetScore(){
		this.score = 0;
		this.totalScore = 0;
	}
	
	public void clearStyleBonus(){
		this.maxStyleBonus = 0;
		this.styleBonus = 0;
	}
	
	/// <summary>
	/// maxStyleBonus keeps the largest single increment and styleBonus the sum: increments of 30
	/// then 50 give a max of 50 and a sum of 80.
	/// </summary>
	public void incrementStyleBonus(int inc){
		if (inc > maxStyleBonus){
			maxStyleBonus = inc;
		}
		styleBonus += inc;
	}
	
	public void clearPreviousStats(){
		this.previousScore = 0;
		this.previousStyleBonus = 0;
		this.previousSnoodsUsed = 0;
		this.previousSnoodsUsedBonus = 0;
		this.previousCompletionBonus = 0;
		this.previousTotalScore = 0;
	}
	
	/// <summary>
	/// Rolls back to the last snapshot: score and totalScore both become previousTotalScore, and
	/// the round's bonuses are cleared.
	/// </summary>
	public void resetToPreviousStats(){
		this.score = this.previousTotalScore;
		this.styleBonus = 0;
		this.snoodsUsed = 0;
		this.snoodsUsedBonus = 0;
		this.completionBonus = 0;
		this.totalScore = this.previousTotalScore;
	}
	
	public void setPreviousStats(){
		this.previousScore = this.score;
		this.previousStyleBonus = this.styleBonus;
		this.previousSnoodsUsed = this.snoodsUsed;
		this.previousSnoodsUsedBonus = this.snoodsUsedBonus;
		this.previousCompletionBonus = this.completionBonus;
		this.previousTotalScore = this.totalScore;
	}
	
	/// <summary>
	/// Copies the current totalScore, not previousTotalScore, into score.
	/// </summary>
	public void setScoreToPreviousTotalScore(){
		score = totalScore;
	}
	
	
	public void setOpponentScoreData(int opponentScoreIn, int opponentStyleBonusIn, int opponentSnoodsUsedIn, int opponentSnoodsUsedBonusIn, int opponentTotalScoreIn){
		// Throws for any game type other than multiplayer, so single-player code must not call
		// this.
		if (this.gameManager.options.gameType != GameTypeEnum.GAME_TYPE_MULTIPLAYER){
			throw new UnityException("GameStats.setOpponentScoreData() not multiplayer game");
		}
		this.haveOpponentScore = true;
		this.opponentScore = opponentScoreIn;
		this.opponentStyleBonus = opponentStyleBonusIn;
		this.opponentSnoodsUsed = opponentSnoodsUsedIn;
		this.opponentSnoodsUsedBonus = opponentSnoodsUsedBonusIn;
		this.opponentTotalScore = opponentTotalScoreIn;
	}
	
	public int getSnoodsUsedBonus(){
		int score = 0;
		switch(gameManager.options.getInGameDifficulty()){
		case DifficultyEnum.Child:
			score = 50 - snoodsUsed;
			break;
		case DifficultyEnum.Easy:
			score = 60 - snoodsUsed;
			break;
		case DifficultyEnum.Medium:
			score = 70 - snoodsUsed;
			break;
		case DifficultyEnum.Hard:
			score = 80 - snoodsUsed;
			break;
		case DifficultyEnum.Evil:
			score = 90 - snoodsUsed;
			break;
		}
	
		// Each unused shot below the difficulty's limit is worth 100 points, with a floor of 100.
		// Medium with 25 snoods used gives (70 - 25) * 100 = 4500, while 75 used gives -500, which
		// is raised to 100. A difficulty outside the five cases leaves score at 0, which also
		// yields 100.
		score = Mathf.Max(score * 100, 100);

		return score;
	}
	
	public void setWinOrLose(bool result){
		// Once both end-of-game messages have been sent and received in multiplayer, the result is
		// frozen and later calls are ignored.
		if (gameManager.options.gameType == GameTypeEnum.GAME_TYPE_MULTIPLAYER && gameManager.receivedEndOfGameMessage && gameManager.sentEndOfGameMessage){
			return;
		}
		
		this.won = result;
		
		if (result){
			this.completionBonus = COMPLETION_BONUS;
			this.snoodsUsedBonus = getSnoodsUsedBonus();
		}else{
			this.completionBonus = 0;
			this.snoodsUsedBonus = 0;
		}
		
		// Example: score 1000, styleBonus 200, and a Medium win with 25 snoods used gives 1000 +
		// 200 + 4500 + 250 = 5950.
		this.totalScore = this.score + this.styleBonus + this.snoodsUsedBonus + this.completionBonus;
	}
	
	public int GetFinalScore(){

		// Unlike totalScore, this also adds previousTotalScore, the score carried in from the
		// snapshot taken by setPreviousStats.
		return this.score + this.styleBonus + this.snoodsUsedBonus + this.completionBonus + this.previousTotalScore;
	}
}
