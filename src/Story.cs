using UnityEngine;

/// <summary>
/// Tracks story progress as a phase and a step within it, and maps them to a board type, puzzle
/// number and cinematic name.
/// </summary>
public class Story {
	
	private const int STORY_PUZZLE_START_INDEX = 99;
	private const int MIXED_MODE_PHASE = 9;

	public int phase;
	public int step;
	
	private GameManager gameManager;
	
	public Story(GameManager gameManagerIn){
		gameManager = gameManagerIn;
		phase = 0;
		step = 0;
	}
	
	public void reset(){
		phase = 0;
		step = 0;
	}
	
	/// <summary>
	/// Phases 1 to 8 give type 0, the only type getPuzzleNumber accepts; phase 0 and phases 9 and
	/// up give type 1.
	/// </summary>
	public int getBoardType(){
		if (phase < 1 || phase >= 9){
			return 1;
		} else {
			return 0;
		}


	}
	
	public bool isCompleted{
		get{
			return phase > 9;
		}
		
	}
	
	public int getPuzzleNumber(){
		if (getBoardType() != 0){
			throw new UnityException("Story:getPuzzleNumber");
		}
		
		// Three puzzles per phase, counting from 99: phase 2, step 1 gives 99 + 6 + 1 = 106.
		return STORY_PUZZLE_START_INDEX + phase * 3 + step;
	}
	
	public bool getMixMode(){
		return phase == MIXED_MODE_PHASE;
	}
	
	public bool getMagicSnoodsAvailable(){
		return phase > 2;
	}
	
	public string getCinematicName(){
		
		string cinematicName;
		
		// Pads to three digits: phase 3 gives Cinematic_003, and phase 10 gives Cinematic_010.
		if (phase < 10){
			cinematicName = "Cinematic_00" + phase;	
		} else {
			cinematicName = "Cinematic_0" + phase;
		}
		
		return cinematicName;
	}
	
}
