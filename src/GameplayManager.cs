using System.Collections.Generic;
using UnityEngine;

public class GameplayManager
{
	/// <summary>
	/// Aim angles are in radians, as returned by Mathf.Atan2. The minimum of 0.4 and the maximum of
	/// 2.7415926 keep the gun 0.4 rad away from horizontal on each side.
	/// </summary>
	private const float gunAngleMin = 0.4f;
	
	private const float gunAngleMax = 2.7415926f;
	
	/// <summary>
	/// Equals gunAngleMax minus gunAngleMin, the width of the allowed aiming arc.
	/// </summary>
	private const float gunAngleDelta = 2.3415926f;
	
	private Rect playfieldRect;
	
	public int playfieldIndex;
	
	public Vise vise;
	
	public Gun gun;
	
	public HUD hud;
	
	public StyleBonus styleBonus;
	
	public SnoodBoard snoodBoard;
	
	/// <summary>
	/// Rebuilt by buildBoardSnoodGroupLists. Each inner list holds awake snoods of one type that
	/// are linked by neighbor adjacency, and each member's group field points back at its list.
	/// </summary>
	public List<List<Snood>> snoodGroupManager;
	
	/// <summary>
	/// Board text passed to snoodBoard.updateFromString when a saved game is continued or a story
	/// board of type 2 is set up.
	/// </summary>
	public string savedBoard;
	
	public float savedEnergy;
	
	public SnoodTypeEnum savedSnoodTypeInGun;
	
	public SnoodTypeEnum savedSnoodTypeOnDeck;
	
	public Vector2 thumbnailPoint;
	
	public bool gunEnabled = true;
	
	public List<UnityEngine.Object> player2Queue;
	
	public List<UnityEngine.Object> player2Command;
	
	public Player2StateEnum player2State;
	
	public bool lobbingSnood;
	
	public float lastGunAngle;
	
	public SnoodTypeEnum lastFiredType;
	
	private bool gameOver;
	
	private GameManager gameManager;
	
	/// <summary>
	/// In init, all four generators get the same seed, so a given seed reproduces the same board,
	/// moods and lobs.
	/// </summary>
	public SeededRand boardRand = new SeededRand();
	
	public SeededRand snoodRand = new SeededRand();
	
	public SeededRand lobRand = new SeededRand();
	
	public SeededRand moodRand = new SeededRand();
	
	private float lastUpdateTime;
	
	/// <summary>
	/// In ONE_TAP controls this stays true while the pointer is held. The first frame without a
	/// click then fires and clears it.
	/// </summary>
	private bool wasMouseClicked;
	
	/// <summary>
	/// The board stays inactive until init runs, so init must be called before UpdateGameplay.
	/// </summary>
	public GameplayManager(GameManager gameManagerIn, int playfieldIndexIn, Rect playerRect, StyleBonus styleBonusIn)
	{
		gameManager = gameManagerIn;
		playfieldIndex = playfieldIndexIn;
		snoodBoard = new SnoodBoard(gameManager, this);
		vise = new Vise(gameManager, this);
		gun = new Gun(gameManager, this);
		hud = new HUD(gameManager, this);
		styleBonus = styleBonusIn;
		snoodBoard.boardActive = false;
		resize(playerRect);
	}
	
	/// <summary>
	/// Flags and seeds are reset before any board is built, so random boards draw from freshly
	/// seeded generators. A mode other than the four checked below leaves the board as it was.
	/// </summary>
	public void init(uint seed)
	{
		wasMouseClicked = false;
		gameOver = false;
		gunEnabled = true;
		boardRand.SetSeed(seed);
		snoodRand.SetSeed(seed);
		lobRand.SetSeed(seed);
		moodRand.SetSeed(seed);
		snoodBoard.boardActive = true;
		lobbingSnood = false;
		gun.init();
		if (gameManager.options.mode == GameModeEnum.Puzzle)
		{
			// The puzzle is loaded even when the board comes from savedBoard.
			gameManager.puzzle.loadPuzzle(gameManager.puzzle.puzzleNumber);
			if (gameManager.continuingFromSavedGame)
			{
				snoodBoard.updateFromString(savedBoard);
			}
			else
			{
				initializeGameBoardWithPuzzle(gameManager.puzzle);
			}
		}
		else if (gameManager.options.mode == GameModeEnum.Classic || gameManager.options.mode == GameModeEnum.TimeAttack)
		{
			if (gameManager.continuingFromSavedGame)
			{
				snoodBoard.updateFromString(savedBoard);
			}
			else
			{
				initializeRandomGameBoard(false);
			}
		}
		else if (gameManager.options.mode == GameModeEnum.Story)
		{
			if (gameManager.continuingFromSavedGame)
			{
				snoodBoard.updateFromString(savedBoard);
			}
			else
			{
				initUnsavedStoryBoard();
			}
		}
	}
	
	/// <summary>
	/// Only playfield 0 reads pointer input. Every playfield then advances the board, vise, gun,
	/// any sent or lobbed snood, style and HUD, in that order, once per frame.
	/// </summary>
	public bool UpdateGameplay()
	{
		lastUpdateTime = Time.realtimeSinceStartup;
		float deltaTime = Time.deltaTime;
		if (playfieldIndex == 0)
		{
			if (gameManager.controls == Controls.ONE_TAP)
			{
				if (gunEnabled && gameManager.mouseClick)
				{
					Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					// This is the angle from the next-to-fire snood to the pointer. A pointer
					// straight to its right gives 0, which is clamped up to 0.4, and one straight
					// to its left gives about 3.14, which is clamped down to 2.7415926.
					float angle = Mathf.Atan2(pointer.y - Gun.SNOOD_NEXT_TO_FIRE_Y_POSITION, pointer.x - Gun.SNOOD_NEXT_TO_FIRE_X_POSITION);
					gun.gunAngleRad = Mathf.Clamp(angle, gunAngleMin, gunAngleMax);
					wasMouseClicked = true;
				}
				else if (gunEnabled && wasMouseClicked)
				{
					gun.fireSnood();
					wasMouseClicked = false;
				}
			}
			else if (gameManager.controls == Controls.TAP_AND_DRAG)
			{
				if (gunEnabled && gameManager.mouseClick)
				{
					Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					// In TAP_AND_DRAG controls a press below world y -4.1 fires instead of aiming.
					// Releasing after aiming only clears the flag and never fires.
					if (pointer.y < -4.1f)
					{
						gun.fireSnood();
					}
					else
					{
						float angle = Mathf.Atan2(pointer.y - Gun.SNOOD_NEXT_TO_FIRE_Y_POSITION, pointer.x - Gun.SNOOD_NEXT_TO_FIRE_X_POSITION);
						gun.gunAngleRad = Mathf.Clamp(angle, gunAngleMin, gunAngleMax);
						wasMouseClicked = true;
					}
				}
				else if (gunEnabled && wasMouseClicked)
				{
					wasMouseClicked = false;
				}
			}
		}
		// Once true, gameOver stays true, but the board keeps being updated every frame.
		gameOver = (gameOver || snoodBoard.UpdateBoard(deltaTime));
		vise.UpdateVise();
		gun.UpdateGun(deltaTime);
		if (snoodBoard.snoodBeingSent != null)
		{
			snoodBoard.updateSnoodBeingSent(deltaTime);
		}
		if (snoodBoard.snoodBeingLobbed != null)
		{
			snoodBoard.updateSnoodBeingLobbed(deltaTime);
		}
		styleBonus.UpdateStyle(deltaTime);
		hud.UpdateHUD(deltaTime);
		return gameOver;
	}
	
	public bool IsGameOver()
	{
		return gameOver;
	}
	
	public void draw()
	{
		vise.draw();
		snoodBoard.draw();
		gun.draw();
		styleBonus.draw();
	}
	
	public void resize(Rect playerRect)
	{
	}
	
	/// <summary>
	/// Board type 2 restores savedBoard and type 0 loads the story puzzle. Type 1 gives a plain
	/// random board unless mix mode is on. Any other type gives a mixed random board whatever
	/// getMixMode returns, so type 3 with mixMode false still calls
	/// initializeRandomGameBoard(true).
	/// </summary>
	public void initUnsavedStoryBoard()
	{
		int boardType = gameManager.story.getBoardType();
		Debug.Log("Phase: " + gameManager.story.phase + " - step: " + gameManager.story.step + " - board type: " + boardType);
		int puzzleNumber = -1;
		bool mixMode = false;
		if (boardType == 2)
		{
			snoodBoard.updateFromString(savedBoard);
			return;
		}
		if (boardType == 0)
		{
			puzzleNumber = gameManager.story.getPuzzleNumber();
		}
		else
		{
			mixMode = gameManager.story.getMixMode();
		}
		if (boardType == 1 && !mixMode)
		{
			initializeRandomGameBoard(false);
		}
		else if (boardType == 0)
		{
			gameManager.puzzle.loadPuzzle(puzzleNumber);
			initializeGameBoardWithPuzzle(gameManager.puzzle);
		}
		else
		{
			initializeRandomGameBoard(true);
		}
	}
	
	/// <summary>
	/// Returns how many rows from the top a random board fills. Story mix mode fills 4, 3 or 2 rows
	/// for steps 0 to 2, and any other step returns -1, which leaves every row empty. Outside Story
	/// the count grows with difficulty, from 5 for Child to 9 for Evil.
	/// </summary>
	public int getBoardLastRow()
	{
		int result = -1;
		if (gameManager.options.mode == GameModeEnum.Story)
		{
			if (gameManager.story.getMixMode())
			{
				if (gameManager.story.step == 0)
				{
					result = 4;
				}
				else if (gameManager.story.step == 1)
				{
					result = 3;
				}
				else if (gameManager.story.step == 2)
				{
					result = 2;
				}
			}
			else
			{
				result = 5;
			}
		}
		else
		{
			switch (gameManager.options.getInGameDifficulty())
			{
			case DifficultyEnum.Child:
				result = 5;
				break;
			case DifficultyEnum.Easy:
				result = 6;
				break;
			case DifficultyEnum.Medium:
				result = 7;
				break;
			case DifficultyEnum.Hard:
				result = 8;
				break;
			case DifficultyEnum.Evil:
				result = 9;
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// A type and a mood are drawn for every cell, even cells that stay empty. The three boardRand
	/// checks short-circuit, so a cell becomes at most one of numbskull, magic or asleep. Row 0 and
	/// mixed boards never get magic snoods.
	/// </summary>
	public void initializeRandomGameBoard(bool mixed)
	{
		bool classicSet = false;
		for (int i = 0; i < GameConstants.BOARD_HEIGHT; i++)
		{
			for (int j = 0; j < GameConstants.BOARD_WIDTH; j++)
			{
				SnoodTypeEnum snoodTypeEnum = gameManager.getRandomSnoodType(snoodRand);
				SnoodMoodEnum randomStartingMood = gameManager.getRandomStartingMood(moodRand);
				if (boardRand.nextFloat() < getNumbskullChance())
				{
					snoodTypeEnum = SnoodTypeEnum.SNOOD_TYPE_NUMBSKULL;
				}
				else if (!mixed && i != 0 && boardRand.nextFloat() < getMagicSnoodChance())
				{
					snoodTypeEnum = gameManager.getRandomMagicSnoodType(snoodRand);
				}
				else if (boardRand.nextFloat() < getSleepingSnoodChance())
				{
					randomStartingMood = SnoodMoodEnum.SNOOD_MOOD_ASLEEP;
				}
				// The classic or boss set carries over from earlier cells unless something below
				// sets it, because classicSet is declared outside the loop and never reset.
				if (gameManager.options.mode == GameModeEnum.Story)
				{
					if (gameManager.story.phase == 0 && gameManager.story.step == 0)
					{
						classicSet = true;
					}
				}
				else if (mixed)
				{
					// On a mixed board each cell picks the classic or new set independently, with
					// even odds.
					classicSet = (boardRand.nextFloat() < 0.5f);
				}
				else if (gameManager.options.snoodSet == SnoodSet.Classic)
				{
					classicSet = true;
				}
				Snood snood;
				// Cells at or below the last filled row get null, so setSnood clears anything left
				// from an earlier board.
				if (i < getBoardLastRow())
				{
					snood = GameManager.InstanciateSnood();
					snood.InitSnood(snoodTypeEnum, randomStartingMood, classicSet ? SnoodSet.Classic : SnoodSet.New, SnoodStateEnum.SNOOD_STATE_IN_BOARD, i, j, gameManager, this);
					snood.xPos = snoodBoard.getXPosition(j, i);
					snood.yPos = snoodBoard.getYPosition(j, i);
					snood.draw();
					snood.starterSnood = true;
				}
				else
				{
					snood = null;
				}
				snoodBoard.setSnood(snood, j, i);
			}
		}
		// Grouping runs only after every cell is set, because it scans the whole board.
		recalculateBoardLists();
		snoodBoard.updateSnoodPresence();
	}
	
	/// <summary>
	/// Rows 12 and beyond, and entries of SNOOD_TYPE_INVALID, are always left empty. A mood is
	/// drawn for every cell anyway, which keeps the moodRand sequence independent of the layout.
	/// </summary>
	public void initializeGameBoardWithPuzzle(Puzzle puzzle)
	{
		for (int i = 0; i < GameConstants.BOARD_HEIGHT; i++)
		{
			for (int j = 0; j < GameConstants.BOARD_WIDTH; j++)
			{
				SnoodTypeEnum puzzleEntry = puzzle.getPuzzleEntry(i, j);
				SnoodMoodEnum randomStartingMood = gameManager.getRandomStartingMood(moodRand);
				if (puzzleEntry != SnoodTypeEnum.SNOOD_TYPE_INVALID && i < 12)
				{
					if (puzzle.isMagicSnoodPuzzle())
					{
						if (puzzleEntry == SnoodTypeEnum.SNOOD_TYPE_GEJI)
						{
							puzzleEntry = puzzle.getReplacementMagicSnood();
						}
					}
					else if (gameManager.options.mode == GameModeEnum.Story && puzzle.isSpecialStoryPuzzle() && puzzleEntry == puzzle.getStorySnoodToReplace())
					{
						// The replacement type comes from snoodRand, and the replaced snood always
						// starts asleep.
						puzzleEntry = puzzle.getReplacementStorySnood(snoodRand);
						randomStartingMood = SnoodMoodEnum.SNOOD_MOOD_ASLEEP;
					}
					Snood snood = GameManager.InstanciateSnood();
					snood.InitSnood(puzzleEntry, randomStartingMood, gameManager.options.snoodSet, SnoodStateEnum.SNOOD_STATE_IN_BOARD, i, j, gameManager, this);
					snood.xPos = snoodBoard.getXPosition(j, i);
					snood.yPos = snoodBoard.getYPosition(j, i);
					snood.draw();
					snood.starterSnood = true;
					snoodBoard.setSnood(snood, j, i);
				}
				else
				{
					snoodBoard.setSnood(null, j, i);
				}
			}
		}
		recalculateBoardLists();
		snoodBoard.updateSnoodPresence();
	}
	
	public int updateSnoodBoardConnections()
	{
		return snoodBoard.updateConnections();
	}
	
	/// <summary>
	/// Sleeping snoods are left out, and their group field is not cleared. Buckets are indexed by
	/// type minus 1, so awake snood types must lie in 1 to 12.
	/// </summary>
	public void buildBoardSnoodGroupLists()
	{
		List<List<Snood>> typeBuckets = new List<List<Snood>>();
		for (int i = 0; i < 12; i++)
		{
			typeBuckets.Add(new List<Snood>());
		}
		snoodGroupManager = null;
		for (int j = 0; j < GameConstants.BOARD_HEIGHT; j++)
		{
			for (int k = 0; k < GameConstants.BOARD_WIDTH; k++)
			{
				Snood snood = snoodBoard.getSnood(k, j);
				if (snood != null && !snood.getSleeping())
				{
					snood.group = null;
					List<Snood> bucket = typeBuckets[(int)snood.type - 1];
					bucket.Add(snood);
				}
			}
		}
		snoodGroupManager = new List<List<Snood>>();
		// In the first pass each snood joins the first same-type group that already has a neighbor
		// of it, in board scan order. For example, if A and B are split groups and C later touches
		// both, C joins only A's group. The merge pass below then joins A's and B's groups.
		while (typeBuckets.Count > 0)
		{
			List<Snood> bucket = typeBuckets[0];
			typeBuckets.RemoveAt(0);
			while (bucket.Count > 0)
			{
				Snood snood = bucket[0];
				bucket.RemoveAt(0);
				bool placed = false;
				for (int l = 0; l < snoodGroupManager.Count && !placed; l++)
				{
					List<Snood> group = snoodGroupManager[l];
					Snood member = group[0];
					if (snood.type == member.type)
					{
						for (int m = 0; m < group.Count && !placed; m++)
						{
							member = group[m];
							if (snood.isNeighbor(member) && snood.type == member.type)
							{
								snood.group = group;
								group.Add(snood);
								placed = true;
							}
						}
					}
				}
				if (!placed)
				{
					List<Snood> newGroup = new List<Snood>(1);
					newGroup.Add(snood);
					snoodGroupManager.Add(newGroup);
					snood.group = snoodGroupManager[snoodGroupManager.Count - 1];
				}
			}
		}
		// After a merge, other is not advanced, so the enlarged group n is compared again with
		// every group that now follows it.
		for (int n = 0; n < snoodGroupManager.Count; n++)
		{
			List<Snood> group = snoodGroupManager[n];
			int other = n + 1;
			while (other < snoodGroupManager.Count)
			{
				List<Snood> otherGroup = snoodGroupManager[other];
				// Wildcards are off here, so only groups of the same type are ever merged.
				if (isNeighboringGroup(group, otherGroup, false))
				{
					while (otherGroup.Count > 0)
					{
						Snood moved = otherGroup[0];
						otherGroup.RemoveAt(0);
						moved.group = group;
						// Each move builds a new list instead of adding to group in place, so
						// group ends up as a fresh list per merge. The loop below resets every
						// member's group to the final list so all of them share one reference.
						List<Snood> grown = new List<Snood>();
						grown.AddRange(group);
						grown.Add(moved);
						group = grown;
					}
					// The absorbed group is removed before slot n is replaced, which keeps other
					// pointing at the next candidate.
					snoodGroupManager.RemoveAt(other);
					snoodGroupManager[n] = group;
					for (int m = 0; m < group.Count; m++)
					{
						Snood member = group[m];
						member.group = group;
					}
				}
				else
				{
					other++;
				}
			}
		}
	}
	
	/// <summary>
	/// Groups must be rebuilt before connections are updated. The result is whatever
	/// snoodBoard.updateConnections returns.
	/// </summary>
	public int recalculateBoardLists()
	{
		buildBoardSnoodGroupLists();
		return updateSnoodBoardConnections();
	}
	
	/// <summary>
	/// Numbskulls appear only on Hard (6%) and Evil (8%). An unlisted difficulty leaves -1 in place
	/// and throws.
	/// </summary>
	public float getNumbskullChance()
	{
		float result = -1f;
		switch (gameManager.options.getInGameDifficulty())
		{
		case DifficultyEnum.Child:
		case DifficultyEnum.Easy:
		case DifficultyEnum.Medium:
			result = 0f;
			break;
		case DifficultyEnum.Hard:
			result = 0.06f;
			break;
		case DifficultyEnum.Evil:
			result = 0.08f;
			break;
		}
		if (result == -1f)
		{
			throw new UnityException("GameplayManager:getNumbskullChance");
		}
		return result;
	}
	
	/// <summary>
	/// The sleeping chance rises from 0 on Child and Easy to 4%, 8% and 15%. An unlisted difficulty
	/// throws.
	/// </summary>
	private float getSleepingSnoodChance()
	{
		float result = -1f;
		switch (gameManager.options.getInGameDifficulty())
		{
		case DifficultyEnum.Child:
		case DifficultyEnum.Easy:
			result = 0f;
			break;
		case DifficultyEnum.Medium:
			result = 0.04f;
			break;
		case DifficultyEnum.Hard:
			result = 0.08f;
			break;
		case DifficultyEnum.Evil:
			result = 0.15f;
			break;
		}
		if (result == -1f)
		{
			throw new UnityException("GameplayManager:getSleepingSnoodChance");
		}
		return result;
	}
	
	/// <summary>
	/// In Story mode, when getMagicSnoodsAvailable returns true, the chance is 0. Otherwise it
	/// falls from 2% on Child to 0 on Hard and Evil.
	/// </summary>
	public float getMagicSnoodChance()
	{
		float result = -1f;
		if (gameManager.options.mode == GameModeEnum.Story && gameManager.story.getMagicSnoodsAvailable())
		{
			result = 0f;
		}
		if (result == -1f)
		{
			switch (gameManager.options.getInGameDifficulty())
			{
			case DifficultyEnum.Child:
				result = 0.02f;
				break;
			case DifficultyEnum.Easy:
				result = 0.01f;
				break;
			case DifficultyEnum.Medium:
				result = 0.005f;
				break;
			case DifficultyEnum.Hard:
			case DifficultyEnum.Evil:
				result = 0f;
				break;
			}
		}
		if (result == -1f)
		{
			throw new UnityException("GameplayManager:getMagicSnoodChance");
		}
		return result;
	}
	
	/// <summary>
	/// Both lists must be non-empty, since type is read from their first members. The same list
	/// given twice returns false. Otherwise every pair is tested, so the cost is group1.Count times
	/// group2.Count.
	/// </summary>
	public bool isNeighboringGroup(List<Snood> group1, List<Snood> group2, bool withWildCards)
	{
		Snood snood = group1[0];
		Snood snood2 = group2[0];
		if (group1 != group2)
		{
			if (snood.type == snood2.type || (withWildCards && (snood.type == SnoodTypeEnum.SNOOD_TYPE_WILDCARD || snood2.type == SnoodTypeEnum.SNOOD_TYPE_WILDCARD)))
			{
				for (int i = 0; i < group1.Count; i++)
				{
					snood = group1[i];
					for (int j = 0; j < group2.Count; j++)
					{
						snood2 = group2[j];
						if (snood.isNeighbor(snood2))
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// This reads snoodGroupManager, which is null until buildBoardSnoodGroupLists has run.
	/// </summary>
	public void showGroups()
	{
		for (int i = 0; i < snoodGroupManager.Count; i++)
		{
			List<Snood> list = snoodGroupManager[i];
			for (int j = 0; j < list.Count; j++)
			{
				Snood snood = list[j];
				Debug.Log("Snood " + snood.col + "," + snood.row + "," + snood.type);
			}
		}
	}
	
	public string GetBoardAsString()
	{
		// The packed buffer is refilled first, so the returned string matches the current board.
		snoodBoard.fillPackedBuffer();
		return snoodBoard.packedSnoodBuffer;
	}
}
