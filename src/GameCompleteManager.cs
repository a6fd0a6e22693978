/*
 * Drives what happens after a round. OnGameEnded logs analytics and empties every board and gun.
 * It then asks for a high-score name, advances a won Story round, or shows the score overview
 * panel. The overview buttons and OnEscape lead to a retry, a continue, or a return to the menu
 * scene; continue raises difficulty and, in Puzzle mode, loads the next puzzle. Static calls go
 * through ins, set in Awake, and use the gameManager stored by OnGameEnded or OnQuitFromPauseMenu.
 * quitFromPause decides whether a confirmed high-score name leads to the overview or to the menus.
 */
using UnityEngine;

public class GameCompleteManager : MonoBehaviour
{
    public static GameCompleteManager ins;
	
	public UIEZPanel panelGameOverview;
	
	public UIButtonBase buttonTryAgain;
	
	public UIButtonBase buttonExit;
	
	public UIButtonBase buttonContinue;
	
	public SpriteText labelDifficultyWarning;
	
    private GameManager gameManager;
	
	public SpriteText[] scoreLabels;

	private bool quitFromPause = false;

    /// <summary>
    /// Indexes into scoreLabels, so the array needs at least eight labels in this order or
    /// InitSingleplayerScore throws.
    /// </summary>
    private enum ScoreLabelEnum
    {
        CurrentRound = 0,
        Base = 1,
        Style = 2,
        SnoodUsed = 3,
        SnoodUsedBonus = 4,
        ClearanceBonus = 5,
        PreviousRounds = 6,
        Total = 7,
    }

	private void Awake()
	{
		ins = this;
	}

	private void Start()
	{
		// Hidden at start so the overview appears only through InitSingleplayerScore.
		panelGameOverview.Dismiss();
	}

	public static void Dismiss()
	{
		ins.panelGameOverview.Dismiss();
	}

    public static void OnGameEnded(GameManager manager)
    {
		// Only losses log an end-game event, while LogLevelEnded below runs for every outcome.
		if (!manager.gameStats.won) {
			AnalyticsComponent.LogEndGame();	
		}
		// Modes not listed in the switch leave the analytics package name empty.
		var packageName = string.Empty;
		switch (manager.options.mode) {
			case GameModeEnum.Classic: packageName = "Normal"; break;
			case GameModeEnum.Puzzle : packageName = "Puzzle " + manager.puzzle.puzzleNumber; break;
			case GameModeEnum.Story: packageName = "Story: " + manager.story.phase + "-" + manager.story.step; break;
			case GameModeEnum.TimeAttack: packageName = "Time Attack"; break;
		}
		AnalyticsComponent.LogLevelEnded(GameSetup.gameMode, GameSetup.startDifficulty, manager.gameStats.won, manager.gameStats.score, manager.currentElapsedTime, packageName);

        ins.quitFromPause = false;
        ins.gameManager = manager;

        // Every gameplay manager's board and gun are emptied before any panel is shown.
        for (var i = 0; i < ins.gameManager.gameplayManagerArray.Length; i++)
        {
            ins.gameManager.gameplayManagerArray[i].snoodBoard.RemoveAllSnoods();
            ins.gameManager.gameplayManagerArray[i].gun.RemoveAllSnoods();
        }
        
        GameStats gameStats = manager.gameStats;
        
        
        // Name entry opens when the round was lost, or won with no next board, and the final score
        // qualifies. A won Puzzle round whose next puzzle exists goes to the else branch even with
        // a record score. hasNextBoard reads GameSetup.gameMode here, not manager.options.mode.
        if ((!manager.gameStats.won || (!ins.hasNextBoard() )) &&
            PlayerData.IsHighScore(manager.gameStats.GetFinalScore(), manager.options.mode, manager.options.getDifficulty())) {
			HighscoreEntryManager.ShowHighscoreEntry();
		} else {
			if(manager.options.mode == GameModeEnum.Story) {
                Story story = manager.story;
                // The step is incremented before the check, so winning step 2 makes it 3 and plays
                // the story movie instead of another round. Both paths call
                // setScoreToPreviousTotalScore first.
                if (manager.gameStats.won) {
                    story.step++;
                    if (story.step == 3) {
                        gameStats.setScoreToPreviousTotalScore();
                        manager.PlayStoryMovie();
                    } else {
                        AudioClipExtension.Play(AudioManager.ins.storyStepCompleted);

                        gameStats.setScoreToPreviousTotalScore();
                        manager.RunGame();
                    }
                } else {
                    ins.InitSingleplayerScore();
                }
                
            } else {
                ins.InitSingleplayerScore();
            }
		}
    }

    /// <summary>
    /// Skips the score panel. A qualifying score first takes a name; with quitFromPause set, its
    /// confirmation goes to the menus.
    /// </summary>
    public static void OnQuitFromPauseMenu(GameManager manager)
    {
        PausePanel.TurnOff();

        ins.quitFromPause = true;
        ins.gameManager = manager;
        // An open name panel is confirmed as though its Continue button were pressed, and with
        // quitFromPause set that ends in ReturnToMenus.
        if (HighscoreEntryManager.IsShowing()) {
            ins.OnHighscoreEntryButtonContinue();
        } else if (PlayerData.IsHighScore(manager.gameStats.GetFinalScore(), manager.options.mode, manager.options.getDifficulty())) {
            HighscoreEntryManager.ShowHighscoreEntry();
        } else {
            ReturnToMenus();
        }
    }

    /// <summary>
    /// Brings in the panel with every button hidden, then enables only what applies. A win shows
    /// Continue and a loss shows Try Again and Exit. The difficulty warning appears for Classic and
    /// Time Attack on Child or Easy.
    /// </summary>
    private void InitSingleplayerScore()
    {
        ins.panelGameOverview.BringIn();
		buttonTryAgain.gameObject.active = false;
		buttonContinue.gameObject.active = false;
		buttonExit.gameObject.active = false;
		labelDifficultyWarning.gameObject.active = false;
		
		switch (gameManager.options.mode)
        {
            case GameModeEnum.Classic:
            case GameModeEnum.TimeAttack:
				switch (gameManager.options.getDifficulty())
                {
                    case DifficultyEnum.Child:
                    case DifficultyEnum.Easy:
						labelDifficultyWarning.gameObject.active = true;
                        break;
                    default:
                        // Do nothing
                        break;
                }
                break;
            default:
                // Do nothing
                break;
        }
        
        GameStats gameStats = gameManager.gameStats;
        if (gameStats.won)
        {
			buttonContinue.gameObject.active = true;
        }
        else
        {
			buttonTryAgain.gameObject.active = true;
			buttonExit.gameObject.active = true;
        }
        // CurrentRound shows totalScore and Base shows score. Total adds previousTotalScore, so
        // 1200 this round after 3000 before displays 4200.
        ins.scoreLabels[(int) ScoreLabelEnum.CurrentRound].Text = gameStats.totalScore.ToString();
        ins.scoreLabels[(int) ScoreLabelEnum.Base].Text = gameStats.score.ToString();
        ins.scoreLabels[(int) ScoreLabelEnum.Style].Text = gameStats.styleBonus.ToString();
        ins.scoreLabels[(int) ScoreLabelEnum.SnoodUsed].Text = gameStats.snoodsUsed.ToString();
        ins.scoreLabels[(int) ScoreLabelEnum.SnoodUsedBonus].Text = gameStats.snoodsUsedBonus.ToString();
        ins.scoreLabels[(int) ScoreLabelEnum.ClearanceBonus].Text = gameStats.completionBonus.ToString();
        ins.scoreLabels[(int)ScoreLabelEnum.PreviousRounds].Text = gameStats.previousTotalScore.ToString();
        ins.scoreLabels[(int)ScoreLabelEnum.Total].Text = (gameStats.previousTotalScore + gameStats.totalScore).ToString();
    }

	public void OnOverviewButtonExit()
	{
        ReturnToMenus();
	}

    public void OnOverviewButtonTryAgain()
    {
        onRetryEvent();
    }

    public void OnOverviewButtonContinue()
    {
        onContinueEvent();
    }
    
    /// <summary>
    /// Handles back or escape in this order: confirm a pending high-score name, Continue when that
    /// button is active after a win, otherwise leave for the menus.
    /// </summary>
    public static void OnEscape()
    {
    	if (HighscoreEntryManager.IsShowing()) {
			ins.OnHighscoreEntryButtonContinue();
		} else if (ins.buttonContinue.gameObject.active) {
    		ins.onContinueEvent();
    	} else {
        	ReturnToMenus();
    	}
    }

    /// <summary>
    /// Saves the final score under the typed name, or under the default that GetLastEnteredName
    /// gives when no key was pressed, before closing the entry panel.
    /// </summary>
    public void OnHighscoreEntryButtonContinue()
    {
        PlayerData.SetHighScore(gameManager.gameStats.GetFinalScore(), 
            HighscoreEntryManager.GetLastEnteredName(), 
            gameManager.options.mode, 
            gameManager.options.getDifficulty());

        HighscoreEntryManager.Dismiss();
        if (!quitFromPause) {
            InitSingleplayerScore();
        } else {
            ReturnToMenus();
        }
    }

    /// <summary>
    /// A Puzzle retry restores the previous stats. Every other mode restarts from the starting
    /// difficulty with the score reset.
    /// </summary>
    protected void onRetryEvent()
    {
        switch (gameManager.options.mode)
        {
            case GameModeEnum.Puzzle:
                gameManager.gameStats.resetToPreviousStats();
                break;
            default:
                resetDifficulty();
                resetScore();
                break;
        }

		AnalyticsComponent.LogNewGame(GameSetup.gameMode, GameSetup.difficulty, GameSetup.snoodSet, true);


        AudioManager.PlayButtonClick();
        gameManager.StartNewGame();
    }

    /// <summary>
    /// The two stats calls run before difficulty rises and the next board loads.
    /// </summary>
    protected void onContinueEvent()
    {
        gameManager.gameStats.setScoreToPreviousTotalScore();
        gameManager.gameStats.setPreviousStats();

        increaseDifficulty();

        // Only Puzzle mode can fail here, when nextPuzzle returns false. JakePanel then replaces
        // the overview, and its OK callback resets everything and leaves for the menus.
        if (setupNextBoard()) // if next level load is success
        {
            gameManager.RunGame();
        }
        else // if next level does not exist
        {
            string message = null;
            if (gameManager.options.getInGameDifficulty() == DifficultyEnum.Evil) {
                message = "Wow! You beat the Evil Level! You are a Snood Savior!";
            }
            else {
                message = "Your Snood-Fu is Strong! You should Snood up a level";
            }
            JakePanel.Show(message, onContinueOKEvent);
            panelGameOverview.Dismiss();
        }

        AudioManager.PlayButtonClick();
    }

    /// <summary>
    /// Callback handed to JakePanel. It resets the puzzle number, difficulty and score, then loads
    /// the menu scene.
    /// </summary>
    public void onContinueOKEvent()
    {
        resetBoard();
        resetDifficulty();
        resetScore();
        ReturnToMenus();
    }

    protected void resetScore()
    {
        gameManager.gameStats.resetScore();
        gameManager.gameStats.startGame();
    }

    protected void resetDifficulty()
    {
        GameSetup.difficulty = GameSetup.startDifficulty;
        gameManager.options.setInGameDifficulty(GameSetup.startDifficulty);
    }

    /// <summary>
    /// Raises the in-game difficulty by one step, capped at underlying value 4: 2 becomes 3, and 4
    /// stays 4. GameSetup.difficulty is left unchanged.
    /// </summary>
    protected void increaseDifficulty()
    {
        var diff = (int)gameManager.options.getInGameDifficulty() + 1;
        if (diff > 4) diff = 4;
        gameManager.options.setInGameDifficulty((DifficultyEnum)diff);
    }

    protected void resetBoard()
    {
        switch (gameManager.options.mode)
        {
            case GameModeEnum.Puzzle:
                gameManager.puzzle.resetPuzzleNumber();
                break;
            default:
                // Do nothing.
                break;
        }
    }

    /// <summary>
    /// Returns true for every mode but Puzzle, so Continue in those modes always calls RunGame.
    /// </summary>
    protected bool setupNextBoard()
    {
        var isSetupComplete = true;
        switch (gameManager.options.mode)
        {
            case GameModeEnum.Puzzle:
                isSetupComplete = gameManager.puzzle.nextPuzzle();
                break;
            default:
                // Do nothing.
                break;
        }
        return isSetupComplete;
    }

    /// <summary>
    /// Checks for a next puzzle without loading it, and is true for all other modes.
    /// </summary>
    protected bool hasNextBoard()
    {
        var hasNext = true;
        switch (GameSetup.gameMode)
        {
            case GameModeEnum.Puzzle:
                hasNext = gameManager.puzzle.hasNextPuzzle();
                break;
            default:
                // Do nothing.
                break;
        }
        return hasNext;
    }

    /// <summary>
    /// Blocks UI input and shows the loading animation while the menu scene loads by name. The name
    /// must match a scene included in the build.
    /// </summary>
    public static void ReturnToMenus()
    {
        UIManager.instance.blockInput = true;
        LoadingAnimation.ShowAnimation();
        Application.LoadLevel("Top Level Menu");
    }
}
