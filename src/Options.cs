/*
 * Per-game settings copied from GameSetup when constructed, plus the rule that picks the
 * difficulty actually used in play, which varies by mode.
 */
using UnityEngine;

public class Options{
	
	public static Options ins;
	
	public SnoodSet snoodSet;
	
	public DifficultyEnum difficulty;
	public DifficultyEnum inGameDifficulty;
	
	public GameModeEnum mode;
	
	public GameTypeEnum gameType;
	
	private GameManager gameManager;
	
	public Options(GameManager gameManagerIn){
		gameManager = gameManagerIn;
		snoodSet = GameSetup.snoodSet;
		inGameDifficulty = difficulty = GameSetup.difficulty;
		mode = GameSetup.gameMode;
		gameType = GameTypeEnum.GAME_TYPE_SINGLEPLAYER;
	}

	
	public DifficultyEnum getDifficulty(){
		return difficulty;
	}
	
	public void setDifficulty(DifficultyEnum diff){
		difficulty = diff;
		inGameDifficulty = diff;
	}
	
	public void setInGameDifficulty(DifficultyEnum diff){
		inGameDifficulty = diff;
	}
	
	/// <summary>
	/// Classic and TimeAttack add numGamesWithoutRestarting to the enum value of inGameDifficulty
	/// and cap the result at Evil's value. Story always plays Easy. Other modes return difficulty,
	/// not inGameDifficulty.
	/// </summary>
	public DifficultyEnum getInGameDifficulty(){
		switch (mode) {
			case GameModeEnum.Classic:
			case GameModeEnum.TimeAttack:
				return (DifficultyEnum)Mathf.Min((int)(inGameDifficulty + gameManager.numGamesWithoutRestarting), (int)DifficultyEnum.Evil);
			case GameModeEnum.Story:
				return DifficultyEnum.Easy;
			default:
				return difficulty;
		}
	}
}
