/*
 * Tracks the score and snoods-used count for its playfield, reading the player's stats on
 * playfield 0 and the opponent's otherwise. It also keeps a timer that decides whether the bottom
 * piece is drawn; showBottomHUDAgain restarts that timer.
 */
using UnityEngine;

public class HUD
{
	private GameManager gameManager;
	private GameplayManager gameplayManager;
	
	private int oldSnoodsUsed;
	private int oldScore;
 	/// <summary>
 	/// Compared with totalTime, which adds up the deltaTime passed to each UpdateHUD call.
 	/// </summary>
 	private const int TIME_UNTIL_BOTTOM_BAR_DISAPPEARS = 10000;
	
	private bool drawBottomPiece;
	private bool drawTopPiece;
	private float totalTime;
			
	public HUD (GameManager gameManagerIn, GameplayManager gameplayManagerIn) 
	{
		gameManager = gameManagerIn;
		gameplayManager = gameplayManagerIn;
		
		drawBottomPiece = true;
		// Story mode never shows the top piece.
		drawTopPiece = gameManager.options.mode != GameModeEnum.Story;
		
		// Starting at -1 means the first update always records the real values.
		oldSnoodsUsed = -1;
		oldScore = -1;
		totalTime = 0f;
	}
	
	public void showBottomHUDAgain()
	{
		totalTime = 0f;
		drawBottomPiece = true;
	}
	
	public void UpdateHUD(float deltaTime)
	{
		totalTime = totalTime + deltaTime;
		
		int score;
		int snoodsUsed;
		
		if ( gameplayManager.playfieldIndex == 0 )
		{
			score = gameManager.gameStats.score;
			snoodsUsed = gameManager.gameStats.snoodsUsed;
		}
		else
		{
			score = gameManager.gameStats.opponentScore;
			snoodsUsed = gameManager.gameStats.opponentSnoodsUsed;
		}
		
		if (oldScore != score) 
		{
			oldScore = score;
		}

		if (oldSnoodsUsed != snoodsUsed)
		{
			oldSnoodsUsed = snoodsUsed;
		}
		
		// Once the timer reaches the threshold the bottom piece is turned off until
		// showBottomHUDAgain.
		if (totalTime < TIME_UNTIL_BOTTOM_BAR_DISAPPEARS)
		{
			switch (gameManager.options.mode)
			{
				case GameModeEnum.Puzzle:
				break;
				
				case GameModeEnum.Story:
				break;
				
				case GameModeEnum.TimeAttack:
				break;
				
				case GameModeEnum.Classic:
				break;
			}
			
			if (gameManager.options.mode != GameModeEnum.Story)
			{
				switch (gameManager.options.getInGameDifficulty())
				{
				case DifficultyEnum.Child:
					break;
					
				case DifficultyEnum.Easy:
					break;
					
				case DifficultyEnum.Medium:
					break;
					
				case DifficultyEnum.Hard:
					break;
					
				case DifficultyEnum.Evil:
					break;
				}
			}
			else
			{
				
			}
		}
		else
		{
			drawBottomPiece = false;
		}
	}
	
	public void resize(Rect playFieldRect)
	{
		
	}
}
