/*
 * Runs one player's hex bubble board: 13 rows of 9 cells kept in flat arrays indexed row * 9 +
 * col, plus a ceiling ("vise") offset added to every cell's y. UpdateBoard advances the vise, the
 * dying sequence, rock and joker timers, the in-flight fired snood, mood changes and the win and
 * lose checks each tick, and draw renders the grid and finishes exploding groups once their timer
 * runs out. When a fired or lobbed snood lands, attachSnoodToBoard places it and applies matches,
 * special pieces, scoring and sounds. fillPackedBuffer and updateFromString turn the grid into a
 * 117-character string and back, and the send and lob methods move snoods between the two
 * playfields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SnoodBoard
{
	/// <summary>
	/// Text form of the grid written by fillPackedBuffer: one character per cell, row by row, with
	/// leading all-zero rows standing for rows the vise has pushed down.
	/// </summary>
	public string packedSnoodBuffer = string.Empty;
	/// <summary>
	/// Seconds between random mood passes in updateSnoodMoods.
	/// </summary>
	private const float MOOD_UPDATE_DELTA_TIME = 1.0f;
	private const int TURN_SNOOD_BOARD_OFF = 0;

	/// <summary>
	/// Per-update step used when the vise moves down (offset decreasing); getPosX also uses it as
	/// the gap between columns.
	/// </summary>
	private const float Y_OFFSET_JUMP = 0.01f;
	/// <summary>
	/// Per-update step used when the vise moves back up (offset increasing), twice the downward
	/// step.
	/// </summary>
	private const float Y_OFFSET_NEGATIVE_JUMP = 0.02f;

	/// <summary>
	/// Seconds a landed rock shakes before it breaks and drops its neighbours.
	/// </summary>
	private const float ROCK_TIMEOUT = 0.75f; 
	
	private const float JOKER_TIMEOUT = 0.00f; 

	private const float STORY_INTRO_TIMEOUT = 10.0f;
	
	/// <summary>
	/// While dying, one more row turns to numbskulls every this many seconds, counted from the
	/// bottom row; the rock break also uses it as the energy cost per removed snood.
	/// </summary>
	private const float DIE_SECONDS_PER_ROW = 0.1f;
	/// <summary>
	/// Seconds counted from the start of dying before the all-numbskull board explodes; the check
	/// waits until every row has turned.
	/// </summary>
	private const float DEATH_AFTER_ALL_NUMBSKULLS_TIME = 3.0f;
	
	private bool allSnoodsExploding = false;
	
	/// <summary>
	/// Cell count, 9 columns times 13 rows; it sizes the grid, the position tables and the packed
	/// string.
	/// </summary>
	private const int PACKED_SNOOD_BUFFER_SIZE_IN_BYTES = 117;
	/// <summary>
	/// Seconds a lob or send takes to fly, also used as how long an exploding group stays on
	/// screen.
	/// </summary>
	private const float SNOOD_LOB_DURATION = 0.5f;
	
	public const int MAX_SPREADING_SNOODS = 3;
	
	/// <summary>
	/// Vise offset of a fresh board; pushDown lowers the target below it one SNOOD_HEIGHT at a
	/// time.
	/// </summary>
	public static float STARTING_VISE_OFFSET = 4.8f;
	/// <summary>
	/// Lowest y any in-board snood may reach; below it UpdateBoard starts the dying sequence.
	/// </summary>
	public static float TOP_EDGE_OF_GUN;
	
	public bool boardChanged = false;
	
	/// <summary>
	/// Flat grid of cells, null where empty; index row * 9 + col.
	/// </summary>
	public Snood[] snoodArray;
	GameManager gameManager;
	public float lastSnoodMoodUpdateTime;
	public float currentSnoodMoodTime;
	
	/// <summary>
	/// Cell centres without the vise offset, filled once in the constructor; getYPosition adds
	/// yViseOffset on read.
	/// </summary>
	public float[] boardPosArrayX;
	public float[] boardPosArrayY;
	/// <summary>
	/// yViseOffset is where the ceiling is drawn now and destYViseOffset is where it is heading;
	/// UpdateBoard closes the gap a small step per call.
	/// </summary>
	public float yViseOffset;
	public float destYViseOffset;
	
	public bool boardActive;
	
	public Snood snoodBeingFired;
	public int firingDestCellRow;
	public int firingDestCellCol;
	/// <summary>
	/// Reset to 1600 and collidedWithDestinationCell to false on each update with no snood in
	/// flight.
	/// </summary>
	public float snoodFiringDistanceMinimum;
	public bool collidedWithDestinationCell;

	/// <summary>
	/// Snoods currently exploding; they stay listed and drawn until explosionTimer reaches
	/// SNOOD_LOB_DURATION, then draw removes them from the grid and destroys them.
	/// </summary>
	public List<Snood> explodingSnoodGroup;
	public float explosionTimer;
	
	/// <summary>
	/// One flag per snood type value, indexed by (int)type, so every type value must be below 12.
	/// </summary>
	public bool[] typesPresentOnBoard;
	public bool snoodCurrentlyFalling;
	
	/// <summary>
	/// snoodToBeLobbed waits on the mini board, snoodBeingLobbed is in flight to this board, and
	/// snoodBeingLobbedRowCol holds its target as x = column, y = row.
	/// </summary>
	public Snood snoodToBeLobbed;
	public Snood snoodBeingLobbed;
	public Vector3 snoodBeingLobbedEndPos;
	public float snoodBeingLobbedTime;
	public Vector3 snoodBeingLobbedRowCol;
	
	public Snood snoodBeingSent;
	private Vector3 snoodBeingSentStartPos;
	private float snoodBeingSentTime;
	
	/// <summary>
	/// Row and column hold -1 until a rock lands.
	/// </summary>
	public bool rockSnoodActive;
	public float rockSnoodActiveTime;
	public int rockSnoodRow;
	public int rockSnoodCol;
	
	public bool jokerSnoodActive;
	public float jokerSnoodActiveTime;
	public int jokerSnoodRow;
	public int jokerSnoodCol;
	/// <summary>
	/// Up to three temporary snoods a joker spreads over its column and the columns on either side;
	/// slot i covers column jokerSnoodCol + i - 1.
	/// </summary>
	public Snood[] spreadingSnoods;

	public SnoodTypeEnum spreadType;
	public float storyTime;
	public bool showingResults;
	
	public bool dying;
	public float dyingUpdateTime;
	public float postDeathTimer;
	
	public float moodCurrentTime;
	public float lastMoodUpdateTime;

	/// <summary>
	/// Count of consecutive landings that released snoods; each one past the first adds to the
	/// style bonus, and a landing that releases none resets it.
	/// </summary>
	public int releaseStreak;
	
	/// <summary>
	/// Queued incoming snoods as type strings: an empty string means a random type, otherwise the
	/// integer value of the type.
	/// </summary>
	public List<Snood> snoodsToBeSent;
	public List<string> snoodsToBeLobbed;
	
	private GameplayManager gameplayManager;
	private Vector3 snoodBoardMatrix;
	
	/// <summary>
	/// Builds an empty board: sizes the arrays, computes every cell's resting position and puts the
	/// vise at its starting offset.
	/// </summary>
	public SnoodBoard(GameManager gameManagerIn, GameplayManager gameplayManagerIn)
	{
		gameManager = gameManagerIn;
		gameplayManager = gameplayManagerIn;
		snoodArray = new Snood[PACKED_SNOOD_BUFFER_SIZE_IN_BYTES];
		boardPosArrayX = new float[PACKED_SNOOD_BUFFER_SIZE_IN_BYTES];
		boardPosArrayY = new float[PACKED_SNOOD_BUFFER_SIZE_IN_BYTES];
		// 12 slots, one per snood type value read by updateSnoodPresence.
		typesPresentOnBoard = new bool[12];
		
		explodingSnoodGroup = new List<Snood>();
		snoodsToBeLobbed = new List<string>();
		spreadingSnoods = new Snood[MAX_SPREADING_SNOODS];
		
		// Visits all 117 cells once; setSnood(null) also sets boardChanged.
		for(int col = 0; col<9; col++)
		{
			for(int row = 0; row < 13; row++)
			{
				setPosition(col, row, getPosX(col, row), getPosY(col, row));
				
				setSnood(null, col, row);
			}
		}
		
		boardActive = false;
		dying = false;
		showingResults = false;
		
		snoodBeingFired = null;
		
		moodCurrentTime = 0.0f;
		lastMoodUpdateTime = 0.0f;
		
		yViseOffset = destYViseOffset = SnoodBoard.STARTING_VISE_OFFSET;
		explosionTimer = 0;
		
		rockSnoodActive = false;
		rockSnoodRow = -1;
		rockSnoodCol = -1;
        
		jokerSnoodActive = false;
		jokerSnoodRow = -1;
		jokerSnoodCol = -1;
	}

	/// <summary>
	/// Destroys every grid snood and every snood in flight or waiting (fired, lobbed, sent, queued
	/// for lobbing, joker spreads) and nulls each reference.
	/// </summary>
	public void RemoveAllSnoods()
	{
		for(int i = 0; i < snoodArray.Length; ++i)
		{
			if( snoodArray[i] != null )
			{
				snoodArray[i].Destroy();
				snoodArray[i] = null;
			}
		}
		
		if( snoodBeingFired != null )
		{
			snoodBeingFired.Destroy();
			snoodBeingFired = null;
		}
		
		if( snoodBeingLobbed != null )
		{
			snoodBeingLobbed.Destroy();
			snoodBeingLobbed = null;
		}
		
		if( snoodBeingSent != null )
		{
			snoodBeingSent.Destroy();
			snoodBeingSent = null;
		}
		
		if( snoodToBeLobbed != null )
		{
			snoodToBeLobbed.Destroy();
			snoodToBeLobbed = null;
		}
		
		for(int i = 0; i < spreadingSnoods.Length; ++i)
		{
			if( spreadingSnoods[i] != null )
			{
				spreadingSnoods[i].Destroy();
				spreadingSnoods[i] = null;
			}
		}
	}
	
    /// <summary>
    /// Advances the board one tick and returns true once the round has ended, either after a death
    /// finishes exploding or when an emptied board's vise has returned to the start; otherwise
    /// false.
    /// </summary>
    public bool UpdateBoard( float deltaTime )
    {
		
		// Lowest y of any in-board snood this tick; y becomes more negative further down the
		// board, so starting at 0 means an empty board never trips the death check.
		float yMostPos = 0;
		Vector3 trail;
		int startRow = 0;
		int numGroupsToKeep;
		int baseStyleScore;
		
		Gun gun = gameplayManager.gun;
		
		// The timer runs whenever anything is exploding; draw resets it after finishing a group.
		if( allSnoodsExploding || explodingSnoodGroup.Count != 0 )
		{
			explosionTimer += deltaTime;	
		}
		
		// The vise is not lowered while dying but may still rise; Mathf.Max and Mathf.Min keep
		// each step from overshooting the target.
		if(destYViseOffset < yViseOffset  && !dying)
		{
			yViseOffset = Mathf.Max(destYViseOffset, yViseOffset - Y_OFFSET_JUMP);
		}
		else if(destYViseOffset > yViseOffset)
		{
			yViseOffset = Mathf.Min(destYViseOffset, yViseOffset + Y_OFFSET_NEGATIVE_JUMP);
		}
		
		// Death sequence: returns early every tick, so none of the normal update below runs while
		// dying.
		if( dying )
		{
			dyingUpdateTime += deltaTime;
			
			// Rows from startRow to 12 are turned. Example: after 0.35 s, 13 - 3.5 = 9.5 truncates
			// to 9, so rows 9 to 12 are numbskulls; after 1.3 s startRow reaches 0 and the whole
			// board has turned.
			startRow = Mathf.Max(0, (int)(12 + 1 - dyingUpdateTime/DIE_SECONDS_PER_ROW));
			
			for(int col=0; col<9; col++)
			{
				for(int row=12; row>=startRow; row--)
				{
					Snood snood = getSnood(col, row);
					if(snood != null)
					{
						snood.type = SnoodTypeEnum.SNOOD_TYPE_NUMBSKULL;
						snood.mood = SnoodMoodEnum.SNOOD_MOOD_DYING;
						snood.UpdateSnood(deltaTime);
					}
				}
			}
			
			// Only after every row has turned, and once postDeathTimer (running since dying began)
			// passes three seconds, does the board explode, and only once thanks to
			// allSnoodsExploding.
			if( startRow == 0 )
			{
				if( postDeathTimer > DEATH_AFTER_ALL_NUMBSKULLS_TIME && !allSnoodsExploding )
				{
					explodeAllSnoods();
					allSnoodsExploding = true;
					explosionTimer = 0.0f;
				}
			}
			
			if( allSnoodsExploding )
			{
				// Half a second after the explosion starts, all cells are cleared, the gun is
				// turned off and the loss is recorded.
				if( explosionTimer >= SNOOD_LOB_DURATION )
				{
					for( int i = 0; i < PACKED_SNOOD_BUFFER_SIZE_IN_BYTES; ++i )
					{
						if( snoodArray[i] != null )
						{
							snoodArray[i].Destroy();
							snoodArray[i] = null;
						}
					}
						
					gameplayManager.gunEnabled = false;
					dying = false;
					// Only playfield 0 records the result, and only when
					// gameManager.sentEndOfGameMessage is false.
					if( gameplayManager.playfieldIndex == 0 && !gameManager.sentEndOfGameMessage)
					{
						gameManager.gameStats.setWinOrLose(false);
						if( gameManager.options.mode == GameModeEnum.Puzzle || gameManager.options.mode == GameModeEnum.Story )
						{
							showingResults = true;
							gameManager.continuingFromSavedGame = false;
						}
						else
						{
							gameManager.justFinishedFailingTimeAttackOrClassic = true;
						}
					}
					return true;
				}
			}
			
			// Keeps counting until the explosion starts; the first check above reads it on the
			// next tick.
			postDeathTimer += deltaTime;
			
			return false;
			
		}
		
		// Recomputed by the position loop below: true if any grid snood is falling.
		snoodCurrentlyFalling = false;
		
		if(rockSnoodActive)
		{
			rockSnoodActiveTime += deltaTime;
			// Rock breaks: it disintegrates, nearby neighbours fall, and scoring and style bonus
			// follow the same rules as attachSnoodToBoard.
			if( rockSnoodActiveTime > ROCK_TIMEOUT )
			{
				Snood rockSnood = getSnood(rockSnoodCol, rockSnoodRow);
				if(rockSnood != null)
				{
					rockSnood.setState(SnoodStateEnum.SNOOD_STATE_DISINTEGRATING);
					rockSnoodActive = false;
					
					int snoodsRemovedCount = 0;
					// Scans rows and columns from two below the rock up to one above it, clamped
					// to the grid, and drops only the cells isNeighbor accepts.
					for(int i=Mathf.Max(rockSnood.row - 2, 0); i<Mathf.Min(rockSnood.row + 2, 13); i++)
					{
						for(int j=Mathf.Max(rockSnood.col - 2, 0); j<Mathf.Min(rockSnood.col + 2, 9); j++)
						{
							Snood neighborRockSnood = getSnood(j, i);
							if(neighborRockSnood != null && neighborRockSnood.isNeighbor(rockSnood))
							{
								neighborRockSnood.setState(SnoodStateEnum.SNOOD_STATE_FALLING);
								snoodsRemovedCount ++;
							}
						}
					}

					// The count of falling neighbours is replaced by the value
					// gameplayManager.recalculateBoardLists returns, and that value drives the
					// score, energy and sounds below.
					snoodsRemovedCount = gameplayManager.recalculateBoardLists(); 

					if( rockSnood.snoodSet == SnoodSet.Classic )
					{
						AudioManager.ins.rockExplode.Play();
					}
					else
					{
						AudioManager.ins.bombExplode.Play();
					}

					if( snoodsRemovedCount > 0 )
					{
						// Energy drops 0.1 per removed snood; example: 4 removed costs 0.4.
						gun.decrementEnergyPercent(snoodsRemovedCount * DIE_SECONDS_PER_ROW);
						
						if( gameplayManager.playfieldIndex == 0 )
						{
							// Score rises 10 per removed snood, on playfield 0 only.
							gameManager.gameStats.score += snoodsRemovedCount * 10;
						}
						
						if(snoodsRemovedCount > 0 && snoodsRemovedCount < 3)
						{
							AudioManager.ins.fanfareA.Play();
						}
						else if(snoodsRemovedCount >= 3)
						{
							AudioManager.ins.fanfareFull.Play();
						}
						baseStyleScore = 0;
						
						// Bank shots give 5 per removed snood; otherwise only 4 or more give 5 per
						// pair. Example: 4 removed, no bank, streak 2: 5 * 2 = 10, plus 15 for the
						// streak = 25, times 5 gives 125.
						if(gun.numBanksLastFired > 0)
						{
							baseStyleScore += 5 * snoodsRemovedCount;
						}
						else if(snoodsRemovedCount >=4)
						{
							numGroupsToKeep = snoodsRemovedCount / 2;
							baseStyleScore += 5 * numGroupsToKeep;
						}
					
						releaseStreak++; 
						if(releaseStreak > 1)
						{
							baseStyleScore += 15 * (releaseStreak - 1);
						}
						
						if(baseStyleScore != 0)
						{
							baseStyleScore *= 5;
							gameplayManager.styleBonus.playStyleBonusAnimation(baseStyleScore, rockSnood.xPos, rockSnood.yPos);
							gameManager.gameStats.incrementStyleBonus(baseStyleScore);
							sendSnood( rockSnood );
						}
						
						// Clears starterSnood flags reachable from the rock cell, then re-floods
						// the connection marks so cells no longer hanging from row 0 or a starter
						// snood fall.
						recursiveClearStarter(rockSnoodRow, rockSnoodCol, -1, -1);
						updateConnections();

						// A board left holding only in-board numbskulls drops them all.
						if( checkOnlyNumbskulls() )
						{
							makeAllSnoodsFall();
						}
					}
					
				}
			}
		}
		
        // Check if joker slots are completed and update joker to none
		if( jokerSnoodActive && spreadingSnoods[0] == null && spreadingSnoods[1] == null && spreadingSnoods[2] == null )
		{
			// Ends the joker phase once all three spreading slots are empty; while it is active,
			// canLob keeps lobs waiting.
			jokerSnoodActive = false;
		}
		
		bool movingViseStillActive = false;
		
		yMostPos=0.0f;
		
		// First pass: snaps every non-falling snood to its cell's current position, which includes
		// the vise offset, and finds the lowest in-board snood; falling snoods keep their own
		// position.
		for(int row=12; row>= startRow; row--)
		{
			for (int col=0; col<9; col++)
			{
				// Move snoods
				float xPosition = getXPosition(col, row);
				float yPosition = getYPosition(col, row);
		       	
				Snood snood = getSnood(col, row);						

				if (snood != null) // There's snood here, check for active state
				{								
					// Only in-board snoods count toward the death line, so falling or exploding
					// ones below it do not end the game.
					if( yPosition < yMostPos && snood.state == SnoodStateEnum.SNOOD_STATE_IN_BOARD )
					{
						yMostPos = yPosition;
					}
					
					// Any snood in the scanned rows, whatever its state, counts as the board not
					// yet being clear.
					movingViseStillActive = true;
					
					if(snood.state == SnoodStateEnum.SNOOD_STATE_FALLING)
					{
						snoodCurrentlyFalling = true;
					}
					else
					{
						snood.xPos = xPosition;
						snood.yPos = yPosition;
					}							
				}											
			}
		}
		// Second pass updates the snoods only after every position has been set in the first pass.
		for(int row=12; row>= startRow; row--)
		{
			for (int col=0; col<9; col++)
			{
				Snood snood = getSnood(col, row);
				if(snood != null)
				{
					snood.UpdateSnood(deltaTime);
				}
			}
		}
		
		if(jokerSnoodActive)
		{
			// UPDATE SPREADING SNOODS IF PRESENT
			for(int i=0; i<3; i++)
			{
				if(spreadingSnoods[i] != null)
				{
					Snood spreadingSnood = spreadingSnoods[i];

					spreadingSnood.UpdateSnood(deltaTime);
				}
			}
		}
		
		// SNOOD BEING FIRED
		if(snoodBeingFired == null)
		{
			// No snood in flight: reset the collision tracking used for the next shot.
			snoodFiringDistanceMinimum = 1600.0f;
			collidedWithDestinationCell = false;
		}
		else
		{
			snoodBeingFired.UpdateSnood(deltaTime);
			// The fired snood follows the gun's trail point, and once the gun reports the shot
			// time has run out it lands in the destination cell stored by
			// setFiringDestinationCell.
			trail = gun.getXYTrail();
			snoodBeingFired.xPos = trail.x;
			snoodBeingFired.yPos = trail.y;
			
			if(gun.getShootingTimeExpired())
			{
				attachSnoodToBoard(snoodBeingFired, firingDestCellCol, firingDestCellRow);
				snoodBeingFired = null;
			}
		}
		
		
		// Snoods made to be lobbed published to the scene
		if(snoodsToBeLobbed.Count > 0 && snoodToBeLobbed == null )
		{
			// Only one incoming snood waits on the mini board at a time; the next queued one is
			// taken after lobSnoodIfOneAvailable launches it.
			createNewSnoodToBeLobbed();
		} 
				
		// Updates moods in a fake random way
		updateSnoodMoods(deltaTime);
		
		// if all spaces are clear, update vise no matter what
		if(!movingViseStillActive && boardActive && explodingSnoodGroup.Count == 0)
		{
			// Board empty: the gun is turned off and the vise heads back to the start; the win is
			// reported on the update where the vise has arrived.
			gameplayManager.gunEnabled = false;	
			destYViseOffset = SnoodBoard.STARTING_VISE_OFFSET;
			if(destYViseOffset == yViseOffset)
			{
				boardActive = false;
				if( gameplayManager.playfieldIndex == 0 && ! gameManager.sentEndOfGameMessage )
				{
					gameManager.gameStats.setWinOrLose(true);
				}
				showingResults = true;
				
				return true;
			}
		}
		
		// Death starts when an in-board snood sits below the gun's top edge or the gun could not
		// fire; showingResults blocks it after a win.
		if(yMostPos < TOP_EDGE_OF_GUN || gun.couldntFire)
		{
			if(!showingResults)
			{
				if( gameplayManager.playfieldIndex == 0 && ! gameManager.sentEndOfGameMessage )
				{
					gameManager.gameStats.setWinOrLose(false);
				}
				dying = true;
				dyingUpdateTime = 0;
				postDeathTimer = 0.0f;
				AudioManager.ins.weddied.Play();
			}
		}
		return false;
	}
	
	/// <summary>
	/// Renders the grid, the fired snood, the gun's snoods, exploding groups and joker spreads, and
	/// also completes exploding groups whose time is up, so explosions only finish when draw is
	/// called.
	/// </summary>
	public void draw()
	{
		int row, col;
		Gun gun = gameplayManager.gun;

		for(row=0; row<13; row++)
		{
			for(col=0; col<9; col++)
			{
				Snood snood = getSnood(col, row);
				
				// Grid snoods are drawn by state; exploding grid snoods are drawn here only if
				// they are numbskulls, while other exploding snoods are drawn from
				// explodingSnoodGroup below.
				if(snood)
				{
					switch( snood.state )
					{
					case SnoodStateEnum.SNOOD_STATE_IN_BOARD:
					case SnoodStateEnum.SNOOD_STATE_FALLING:
					case SnoodStateEnum.SNOOD_STATE_SHAKING:
					case SnoodStateEnum.SNOOD_STATE_DISINTEGRATING:
						snood.draw();
						break;
					case SnoodStateEnum.SNOOD_STATE_EXPLODING:
						if(snood.type == SnoodTypeEnum.SNOOD_TYPE_NUMBSKULL)
						{
							snood.draw();							
						}
						break;
					}
				}
			}
		}
		
		// A fired snood in any state other than SNOOD_STATE_BEING_FIRED makes draw throw.
		if(snoodBeingFired)
		{
			if(snoodBeingFired.state == SnoodStateEnum.SNOOD_STATE_BEING_FIRED)
			{
				snoodBeingFired.draw();
			}
			else
			{
				throw new UnityEngine.UnityException("SnoodBoard:Draw snoodBeingFired");
			}
		}
		
		if(gun != null)
		{
			// The next snood is hidden while deckToGunFrameCounter is nonzero.
			if(gun.snoodNextToFire && gun.deckToGunFrameCounter == 0)
			{
				gun.snoodNextToFire.draw();
			}
			
			if(gun.snoodOnDeck)
			{
				gun.snoodOnDeck.draw();
			}
		}
		
		if(explodingSnoodGroup.Count != 0)
		{
			for(int i=0; i<explodingSnoodGroup.Count; i++)
			{
				Snood snood = explodingSnoodGroup[i];
				snood.draw();
				
				// Once SNOOD_LOB_DURATION has passed, each exploding snood is drawn one last time,
				// removed from its grid cell and destroyed; the list and timer are then reset
				// together.
				if(explosionTimer >= SNOOD_LOB_DURATION)
				{
					setSnood(null, snood.col, snood.row);
					snood.Destroy();
				}			
			}
			
			if(explosionTimer >= SNOOD_LOB_DURATION)
			{
				explodingSnoodGroup.Clear();
				explosionTimer = 0.0f;
			}
		}
		
		if(jokerSnoodActive )
		{
			for(int i=0; i<3; i++)
			{
				Snood spreadingSnood = spreadingSnoods[i];
				if(spreadingSnood != null)
				{
					spreadingSnood.draw();
				}
			}
		}
	}
	
	public void resize( Rect playFieldRect )
	{
		float ratio = playFieldRect.width / 320.0f;
	}
	
	void sendSnood(Snood snoodToSend)
	{
	}
	
	// Numbskulls are blowing up the board
	void explodeAllSnoods()
	{
		// Puts every grid snood into the exploding state, which draw still shows because the board
		// is all numbskulls by then.
		for(int row=12; row>=0; row--)
		{
			for(int col=0; col<9; col++)
			{
				Snood snood = getSnood(col, row);
				if(snood != null)
				{
					snood.setState(SnoodStateEnum.SNOOD_STATE_EXPLODING);
				}
			}
		}
		AudioManager.ins.numbSkulls.Play();
	}
	
	/// <summary>
	/// True only when at least one in-board snood exists and every in-board snood is a numbskull;
	/// an empty board gives false.
	/// </summary>
	public bool checkOnlyNumbskulls()
	{
		bool numbSkullFound = false;
		bool nonNumbSkullFound = false;
		
		for(int row=12; row>=0; row--)
		{
			for(int col=0; col<9; col++)
			{
				Snood snood = getSnood(col, row);
				if(snood != null && snood.state == SnoodStateEnum.SNOOD_STATE_IN_BOARD)
				{
					// numbSkullFound is set for any in-board snood, so it really means that some
					// in-board snood exists.
					numbSkullFound = true;
					if(snood.type != SnoodTypeEnum.SNOOD_TYPE_NUMBSKULL)
					{
						nonNumbSkullFound = true;
					}
				}
			}
		}
		
		return numbSkullFound && !nonNumbSkullFound;
	}
	
	/// <summary>
	/// Lands a snood in a cell and resolves the result in order: place it, rebuild groups, apply a
	/// match, wildcard, rock, joker or mood reaction, recalculate the board, score falling groups,
	/// apply the style bonus and energy, play one landing sound, maybe push the vise, refresh the
	/// type flags.
	/// </summary>
	private void attachSnoodToBoard(Snood snoodToAttach, int col, int row)
	{
		bool sendSnod = false;
		
		int i = 0; 
		int points = 0;
		int baseStyleScore = 0;
		
		Snood snood;
		
		List<Snood> group;
		List<Snood> snoodRoot;
		SnoodTypeEnum myColor;
		
		List<int> neighboringColors;
		int numGroupsToKeep;
		
		Gun gun = gameplayManager.gun;
		
		// The snood's row, column and on-screen position are set first because the group rebuild
		// and the neighbour checks below read them.
		snoodToAttach.setState(SnoodStateEnum.SNOOD_STATE_IN_BOARD);
		
		snoodToAttach.row = row;
		snoodToAttach.col = col;
		snoodToAttach.xPos = getXPosition(col, row);
		snoodToAttach.yPos = getYPosition(col, row);
		
		// Store the snood ref. Joker handle this differently
		if(snoodToAttach.type != SnoodTypeEnum.SNOOD_TYPE_JOKER)
		{
			// A joker is never stored in the grid; it is replaced by spreading snoods and
			// destroyed further down.
			setSnood(snoodToAttach, col, row);
		}
		
		// The rebuilt group lists are read below through snoodToAttach.group and
		// gameplayManager.snoodGroupManager.
		gameplayManager.buildBoardSnoodGroupLists();
		
		group = snoodToAttach.group;
		// regular same color group
		if( group != null && group.Count >= 3 && snoodToAttach.type != SnoodTypeEnum.SNOOD_TYPE_ROCK && snoodToAttach.type != SnoodTypeEnum.SNOOD_TYPE_JOKER)
		{
			// Three or more touching snoods of one group explode, the lists are rebuilt without
			// them, and sendSnod marks the landing as a clearing one for the sound choice.
			createExplodingGroup(group);
			gameplayManager.buildBoardSnoodGroupLists();
			
			sendSnod = true;
			
		}
		else if(snoodToAttach.type == SnoodTypeEnum.SNOOD_TYPE_WILDCARD)
		{
			// A wildcard only reaches this branch when its own group is null or smaller than
			// three. Slots 1 to 7 total the sizes of neighbouring groups per type value; slot 0 is
			// never filled.
			neighboringColors = new List<int>();
			for(i=0; i < 8; i++)
			{
				neighboringColors.Add(0);
			}
			
			// isNeighboringGroup takes lists, so the wildcard is wrapped in a one-item list.
			snoodRoot = new List<Snood>();
			snoodRoot.Add(snoodToAttach);
			for(i=0; i<gameplayManager.snoodGroupManager.Count; i++)
			{
				group = gameplayManager.snoodGroupManager[i];

				// compare with the snood attached, the WILDCARD
				// all snoods in the group have the same type so we check only first one to avoid
				// looping on large grids
				if(gameplayManager.isNeighboringGroup(snoodRoot, group, true))
				{
					// just pass the first to check type
					snood = group[0];
					// Every member of a group shares a type, so the first snood gives the group's
					// type.
					myColor = snood.type;
					
					// Update the neighbored color counter ONLY if it's different from WILDCARD and JOKER
					if((int) myColor >= 1 && (int) myColor < 8)
					{
						// Count how many 
						neighboringColors[(int) myColor] += group.Count;
					}
				}
			}
			
			// Cast the wildcards of same color and remove it from main list
			for(i = 0; i < gameplayManager.snoodGroupManager.Count; i ++)
			{
				group = gameplayManager.snoodGroupManager[i];
				
				if(gameplayManager.isNeighboringGroup(snoodRoot, group, true))
				{
					snood = group[0];
					myColor = snood.type;
					
					// defines surrounding groups that should explode - SIZE 2 IS WHAT IS ALWAYS USED
					if((int) myColor >= 1 && (int) myColor < 8 && neighboringColors[(int) myColor] >= 2)
					{
						// Every neighbouring group whose type totals at least 2 explodes. Example:
						// two separate single sunny snoods touching the wildcard give 1 + 1 = 2,
						// so both go, along with the wildcard's own group below.
						createExplodingGroup(group);
					}
				}
			}
			
			createExplodingGroup(snoodToAttach.group);
			gameplayManager.buildBoardSnoodGroupLists();
			
			sendSnod = true;
		}
		// Rocks are special!
		else if(snoodToAttach.type == SnoodTypeEnum.SNOOD_TYPE_ROCK)
		{
			// The rock shakes until UpdateBoard's timer breaks it; its neighbours turn worried and
			// moodLocked holds that mood.
			snoodToAttach.setState(SnoodStateEnum.SNOOD_STATE_SHAKING);
			rockSnoodActive = true;
			rockSnoodActiveTime = 0.0f;
			rockSnoodCol = snoodToAttach.col;
			rockSnoodRow = snoodToAttach.row;
			if( snoodToAttach.snoodSet == SnoodSet.Classic )
			{
				AudioManager.ins.stoneRumble.Play();
			}
			else
			{
				AudioManager.ins.bombRumble.Play();
			}

			for(row=0; row<13; row++)
			{
				for(col=0; col<9; col++)
				{
					snood = getSnood(col, row);
					if(snood != null && snood.isNeighbor(snoodToAttach))
					{
						snood.mood = SnoodMoodEnum.SNOOD_MOOD_WORRIED;               
						snood.moodLocked = true;
					}
				}
			}
		}
		else if(snoodToAttach.type == SnoodTypeEnum.SNOOD_TYPE_JOKER)
		{						
			// The spread type comes from gun.getValidNewSnoodType; slots whose column would fall
			// outside 0 to 8 stay empty. Example: a joker in column 0 fills only slots 1 and 2,
			// for columns 0 and 1.
			AudioManager.ins.rowBuilder.Play();
			jokerSnoodActive = true;
			jokerSnoodActiveTime = 0.0f;
			jokerSnoodCol = snoodToAttach.col;
			jokerSnoodRow = snoodToAttach.row;

			spreadType = gun.getValidNewSnoodType();
			
			for( i = 0; i < MAX_SPREADING_SNOODS; ++i)
			{
					if(jokerSnoodCol+ (i - 1) >= 0 && (jokerSnoodCol + (i - 1)) < 9)
				{
					Snood spreadingSnood = GameManager.InstanciateSnood();
					spreadingSnood.InitSnood(spreadType, SnoodMoodEnum.SNOOD_MOOD_NEUTRAL, snoodToAttach.snoodSet, SnoodStateEnum.SNOOD_STATE_SPREADING, jokerSnoodRow, jokerSnoodCol + (i - 1), gameManager, gameplayManager);
					// spreadingID of -1, 0 or +1 records the column offset from the joker.
					spreadingSnood.spreadingID = i - 1;
					spreadingSnood.xPos = getXPosition(jokerSnoodCol + (i - 1), jokerSnoodRow);
					spreadingSnood.yPos = getYPosition(jokerSnoodCol + (i - 1), jokerSnoodRow);
					spreadingSnood.draw();

					spreadingSnoods[i] = spreadingSnood;
				}
			}
			// The joker itself is destroyed here, after its spreads exist.
			snoodToAttach.Destroy();
		}
		else // Computes mood for normal snoods
		{
			// Normal landing: neighbours react unless the landed snood is asleep. Sleeping
			// neighbours wake next frame, same-type neighbours turn happy, and the rest turn
			// worried or angry with even odds from moodRand.
			for(row=0; row<13; row++)
			{
				for(col=0; col<9; col++)
				{
					snood = getSnood(col, row);
					if(snood != null && snood.isNeighbor(snoodToAttach) && snoodToAttach.mood != SnoodMoodEnum.SNOOD_MOOD_ASLEEP )
					{
						if(snood.mood == SnoodMoodEnum.SNOOD_MOOD_ASLEEP)
						{
							snood.wakeUpNextFrame = true;
						}
						else
						{
							if(snood.type == snoodToAttach.type)
							{
								snood.mood = SnoodMoodEnum.SNOOD_MOOD_HAPPY;
							}
							else if(gameplayManager.moodRand.nextFloat() < 0.5f)
							{
								snood.mood = SnoodMoodEnum.SNOOD_MOOD_WORRIED;
							}
							else
							{
								snood.mood = SnoodMoodEnum.SNOOD_MOOD_ANGRY;
							}
						}
					}		
				}
			}
		}
		
		// This count of removed snoods drives the streak, the style bonus, energy and the sound
		// choice below.
		int snoodsRemovedCount = gameplayManager.recalculateBoardLists(); 

		if((checkOnlyNumbskulls()))
		{									
			makeAllSnoodsFall();
		}
		
		points = 0;
		
		// Groups whose first snood is falling score the square of their size times 10. Example: a
		// falling group of 3 adds 90.
		for(i=0; i<gameplayManager.snoodGroupManager.Count; i++)
		{
			group = gameplayManager.snoodGroupManager[i];
			snood = group[0];
			
			if(snood.state == SnoodStateEnum.SNOOD_STATE_FALLING)
			{
				points += group.Count * group.Count * 10;				
			}
		}
		
		if( gameplayManager.playfieldIndex == 0 )
		{
			gameManager.gameStats.score += points;
		}
		
		// A landing that removes nothing breaks the streak; otherwise the bonus follows the same
		// formula as the rock break.
		if(snoodsRemovedCount == 0)
		{
			releaseStreak = 0;
		}
		else
		{	
			if(gun.numBanksLastFired > 0)
			{
				baseStyleScore += 5 * snoodsRemovedCount;
			}
			else if(snoodsRemovedCount >=4)
			{
				numGroupsToKeep = snoodsRemovedCount / 2;
				baseStyleScore += numGroupsToKeep * 5;
			}
			
			releaseStreak++; 
			if(releaseStreak > 1)
			{
				baseStyleScore += 15 * (releaseStreak - 1);
			}
			
			if(baseStyleScore != 0)
			{
				baseStyleScore *= 5;
				gameplayManager.styleBonus.playStyleBonusAnimation(baseStyleScore, snoodToAttach.xPos, snoodToAttach.yPos);
				gameManager.gameStats.incrementStyleBonus(baseStyleScore);
				sendSnood( snoodToAttach );
			}
		}
		
		// PLAY SOUNDS
		if( !sendSnod && snoodsRemovedCount == 0 )
		{
			// Exactly one sound plays: a plain landing, a fanfare with an energy cost of 0.3 for 1
			// or 2 removed or 0.4 for 3 or more, or the transport sound when a match exploded but
			// nothing else fell.
			AudioManager.ins.snoodLand.Play();
		}
		else if(snoodsRemovedCount > 0 && snoodsRemovedCount < 3)
		{
			AudioManager.ins.fanfareA.Play();
			gun.decrementEnergyPercent(.3f);
		}
		else if(snoodsRemovedCount >= 3)
		{
			AudioManager.ins.fanfareFull.Play();
			gun.decrementEnergyPercent(.4f);
		}
		else
		{
			AudioManager.ins.transport.Play();
		}
		
		// Full energy lowers the vise one row and resets the energy, except in TimeAttack mode.
		if(gun.energyTarget >= 1 && gameManager.options.mode != GameModeEnum.TimeAttack)
		{
			gun.energyTarget = 0;
			pushDown();
			
			AudioManager.ins.redPlasmaRetract.Play();
		}
		// Refreshed last so it reflects the board after explosions and joker placement.
		updateSnoodPresence();
	}
	
	/// <summary>
	/// Marks every non-null snood in the list as exploding and queues it for draw to remove,
	/// clearing starter flags outward from each one; playfield 0 scores size squared plus one, so a
	/// group of 3 gives 10.
	/// </summary>
	void createExplodingGroup(List<Snood> fromGroup)
	{
		for(int i=0; i<fromGroup.Count; i++)
		{
			Snood snood = fromGroup[i];
			if(snood != null)
			{
				explodingSnoodGroup.Add(snood);
				snood.setState(SnoodStateEnum.SNOOD_STATE_EXPLODING);          				
				// Only neighbours whose starterNodeVisited flag is still false are reached.
				recursiveClearStarter(snood.row, snood.col, -1, -1);
			}
		}
		
		if( gameplayManager.playfieldIndex == 0 )
		{
			gameManager.gameStats.score += (fromGroup.Count * fromGroup.Count )+1;
		}
	}
	
	/// <summary>
	/// Drops every in-board snood; snoods already falling, exploding or in another state are left
	/// as they are.
	/// </summary>
	void makeAllSnoodsFall()
	{
		for(int row=0; row<13; row++)
		{
			for(int col=0; col<9; col++)
			{
				Snood snood = getSnood(col, row);
				if(snood != null && snood.state == SnoodStateEnum.SNOOD_STATE_IN_BOARD)
				{
					snood.setState(SnoodStateEnum.SNOOD_STATE_FALLING);
				}
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the per-type presence flags from every non-null grid snood, whatever its state.
	/// </summary>
	public void updateSnoodPresence()
	{
		for(int i=0; i<12; i++)
		{
			typesPresentOnBoard[i] = false;
		}
		
		for(int row=0; row<13; row++)
		{
			for(int col=0; col<9; col++)
			{
				Snood snood = getSnood(col, row);
				if(snood != null)
				{
					SnoodTypeEnum type = snood.type;
					typesPresentOnBoard[(int) type] = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Reads the flags from the last updateSnoodPresence call, not the live grid.
	/// </summary>
	public bool getIsTypePresent(SnoodTypeEnum snoodType)
	{
		return typesPresentOnBoard[(int)snoodType];
	}
	
	public bool getAnyTypePresent()
	{
		for(int i=0; i<12; i++)
		{
			if(typesPresentOnBoard[i])
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Once more than MOOD_UPDATE_DELTA_TIME has passed, picks a moodRand-driven number of random
	/// cells and gives in-board snoods that are neither asleep nor dying a new random mood.
	/// </summary>
	void updateSnoodMoods(float deltaTime) 
	{
		int numSnoods = SnoodBoard.PACKED_SNOOD_BUFFER_SIZE_IN_BYTES;
		int i;
		int snoodCol, snoodRow;
		Snood snood;
		int numberOfMoodsToTransition;
		moodCurrentTime += deltaTime;
		
		if(moodCurrentTime - lastMoodUpdateTime > MOOD_UPDATE_DELTA_TIME)
		{
			// The count is drawn between 117 / 20 = 5 and 117 / 10 = 11; the same cell may be
			// picked twice.
			numberOfMoodsToTransition = gameManager.seededRandomInt(gameplayManager.moodRand, numSnoods / 20, numSnoods / 10);
			lastMoodUpdateTime = moodCurrentTime;
			for(i=0; i<numberOfMoodsToTransition; i++)
			{
				snoodCol = gameManager.seededRandomInt(gameplayManager.moodRand, 0, 8);
				snoodRow = gameManager.seededRandomInt(gameplayManager.moodRand, 0, 12);
				
				snood = getSnood(snoodCol, snoodRow);
				if(snood != null && snood.state == SnoodStateEnum.SNOOD_STATE_IN_BOARD && snood.mood != SnoodMoodEnum.SNOOD_MOOD_ASLEEP && snood.mood != SnoodMoodEnum.SNOOD_MOOD_DYING)
				{
					snood.setRandomNewMood();
				}
			}
		}
	}
	
	/// <summary>
	/// Lowers only the target; UpdateBoard then slides the vise toward it and
	/// setTopRowSnoodsViseMood alerts the top row at once.
	/// </summary>
	public void pushDown()
	{
		destYViseOffset -= GameConstants.SNOOD_HEIGHT;
		setTopRowSnoodsViseMood();
	}
	
	void setTopRowSnoodsViseMood()
	{
		for(int col = 0; col < 9; ++col)
		{
			Snood snood = getSnood(col, 0);
			if(snood != null)
			{
				snood.mood = SnoodMoodEnum.SNOOD_MOOD_VISE_ALERT;
			}       
		}
	}
	
	/// <summary>
	/// Cell index is row * 9 + col, so row 1, column 0 is index 9.
	/// </summary>
	void setPosition(int col, int row, float xPosition, float yPosition)
	{
		int index = row * 9 + col;
		boardPosArrayX[index] = xPosition;
		boardPosArrayY[index] = yPosition;
	}
	
	/// <summary>
	/// Returns -1 for indices outside the 117 cells; the index alone is checked, so a column out of
	/// range lands in a neighbouring row.
	/// </summary>
	public float getXPosition(int col, int row)
	{
		int index = row * 9 + col;
		if(index >= 0 && index < SnoodBoard.PACKED_SNOOD_BUFFER_SIZE_IN_BYTES)
		{
			return boardPosArrayX[index];
		}
		return -1.0f;
	}
	
	/// <summary>
	/// Adds the current vise offset, so the result moves as the vise moves; -1 outside the grid.
	/// </summary>
	public float getYPosition(int col, int row)
	{
		int index = row * 9 + col;
		if(index >= 0 && index < SnoodBoard.PACKED_SNOOD_BUFFER_SIZE_IN_BYTES)
		{
			return boardPosArrayY[index] + yViseOffset;
		}
		return -1.0f;
	}
	
	//Notes: the left and right edge of the snood rows that are shifted over one are partially outside the play field
	//so the hex matrix is 'unoffset' to keep it our of view.
	public float getPosX(int col, int row) 
	{
		// get x
		float offset = (rowIsOffset(row) ? GameConstants.SNOOD_WIDTH : (GameConstants.SNOOD_WIDTH2));
		// Odd rows start SNOOD_WIDTH from the left edge and even rows SNOOD_WIDTH2, giving the hex
		// stagger; each column then adds SNOOD_WIDTH + 0.01.
		return (-(GameConstants.BOARD_PIXEL_WIDTH/2.0f)  + (offset  + 0.04f + (float)(col * (GameConstants.SNOOD_WIDTH + Y_OFFSET_JUMP))));
	}
	
	public float getPosY(int col, int row) 
	{
		// get y
		float yOffset = GameConstants.SNOOD_HEIGHT2 + (row * GameConstants.SNOOD_HEIGHT);
		// y is negative and moves down one SNOOD_HEIGHT per row, with row 0 centred SNOOD_HEIGHT2
		// below the top; the vise offset is not included.
		return (-yOffset); 
	}
	
	/// <summary>
	/// Turns a board point into a cell, returned as (col, row); the vise offset is taken out first.
	/// </summary>
	public Vector2 getRowCol(float xIn, float yIn) 
	{
		xIn += GameConstants.BOARD_PIXEL_WIDTH/2.0f;
		// The int cast truncates, and only the top of the range is clamped, to row 12 and column
		// 8.
		int row = (int) (Mathf.Min(-(yIn-yViseOffset)/(GameConstants.SNOOD_HEIGHT), 12));
		// The stagger is removed on odd rows before dividing by SNOOD_WIDTH.
		int col = (int) (Mathf.Min((rowIsOffset(row) ? xIn - GameConstants.SNOOD_WIDTH2 : xIn)/GameConstants.SNOOD_WIDTH, 8));
		
		return new Vector2(col, row);
	}
	
	/// <summary>
	/// Returns null for indices outside the 117 cells.
	/// </summary>
	public Snood getSnood(int col, int row)
	{
		int index = row * 9 + col;
		if(index >= 0 && index < SnoodBoard.PACKED_SNOOD_BUFFER_SIZE_IN_BYTES)
		{
			return snoodArray[index]; 
			
		}
		return null;
	}
	
	/// <summary>
	/// Has no range check, and sets boardChanged on every call, including clears.
	/// </summary>
	public void setSnood(Snood snood, int col, int row)
	{
		int index = row * 9 + col;
		snoodArray[index] = snood; 
		boardChanged = true;
	}
	
	/// <summary>
	/// Builds a 117-character string: one "000000000" per row the vise has moved down, then the
	/// board's rows 0 to 12 - n, one character per cell. Falling snoods are written as empty ("0").
	/// </summary>
	public void fillPackedBuffer()
	{
		SnoodTypeEnum type = SnoodTypeEnum.SNOOD_TYPE_SUNNY;
		
		Snood snood;
		
		// How many snood rows have we filled up  ?
		int numRowsToBeAdded = Mathf.RoundToInt((STARTING_VISE_OFFSET - destYViseOffset) / GameConstants.SNOOD_HEIGHT);
		// Example: after two pushDown calls, (STARTING_VISE_OFFSET - destYViseOffset) /
		// SNOOD_HEIGHT rounds to 2, so 18 zeros come first and board rows 0 to 10 follow.
		int y = 0;
		int x = 0;

		//Clear the whole buffer;
		packedSnoodBuffer = string.Empty;
		
		// We pad the board with zeros
		// because we need to keep track of the dynamically moving vise at the top
		for(y=0; y<numRowsToBeAdded; y++)
		{
			packedSnoodBuffer = packedSnoodBuffer + "000000000";
		}

		for(y=0; y<13-numRowsToBeAdded; y++)
		{
			for(x=0; x<9; x++)
			{
				snood = getSnood(x, y);
				type = SnoodTypeEnum.SNOOD_TYPE_INVALID;
				if( snood != null && snood.state != SnoodStateEnum.SNOOD_STATE_FALLING )
				{
					type = snood.type;
				}
				
				// The padding and board rows together never pass 117 cells here; the throw guards
				// that total.
				if( x+(y+numRowsToBeAdded) * 9 < SnoodBoard.PACKED_SNOOD_BUFFER_SIZE_IN_BYTES)
				{
					// Types map to "1" through "9", then ":" and ";", so every type takes a single
					// character; a type with no case adds nothing.
					switch(type)
					{
					case SnoodTypeEnum.SNOOD_TYPE_INVALID:
						packedSnoodBuffer += "0";
						break;
					case SnoodTypeEnum.SNOOD_TYPE_SUNNY:
						packedSnoodBuffer += "1";
						break;
					case SnoodTypeEnum.SNOOD_TYPE_MILDRED:
						packedSnoodBuffer += "2";
						break;
					case SnoodTypeEnum.SNOOD_TYPE_JAKE:
						packedSnoodBuffer += "3";
						break;
					case SnoodTypeEnum.SNOOD_TYPE_SPIKE:
						packedSnoodBuffer += "4";
						break;
					case SnoodTypeEnum.SNOOD_TYPE_GEJI:
						packedSnoodBuffer += "5";
						break;
					case SnoodTypeEnum.SNOOD_TYPE_ZOD:
						packedSnoodBuffer += "6";
						break;
					case SnoodTypeEnum.SNOOD_TYPE_MIDORIBE:
						packedSnoodBuffer += "7";
						break;
					case SnoodTypeEnum.SNOOD_TYPE_NUMBSKULL:
						packedSnoodBuffer += "8";
						break;
					case SnoodTypeEnum.SNOOD_TYPE_ROCK:
						packedSnoodBuffer += "9";
						break;
					case SnoodTypeEnum.SNOOD_TYPE_JOKER:
						packedSnoodBuffer += ":";
						break;
					case SnoodTypeEnum.SNOOD_TYPE_WILDCARD:
						packedSnoodBuffer += ";";
						break;  
					}
				}
				else
				{
					throw new UnityEngine.UnityException("SnoodBoard:fillPackedBuffer");
				}
				
			}
		}		
	}
	
	/// <summary>
	/// Inverse of the mapping in fillPackedBuffer; "0" and any unknown string give
	/// SNOOD_TYPE_INVALID.
	/// </summary>
	private SnoodTypeEnum getSnoodTypeFromString( string c )
	{
		switch( c )
		{
		case "1": 
			return SnoodTypeEnum.SNOOD_TYPE_SUNNY;
		case "2": 
			return SnoodTypeEnum.SNOOD_TYPE_MILDRED;
		case "3": 
			return SnoodTypeEnum.SNOOD_TYPE_JAKE;
		case "4": 
			return SnoodTypeEnum.SNOOD_TYPE_SPIKE;
		case "5": 
			return SnoodTypeEnum.SNOOD_TYPE_GEJI;
		case "6": 
			return SnoodTypeEnum.SNOOD_TYPE_ZOD;
		case "7": 
			return SnoodTypeEnum.SNOOD_TYPE_MIDORIBE;
		case "8": 
			return SnoodTypeEnum.SNOOD_TYPE_NUMBSKULL;
		case "9": 
			return SnoodTypeEnum.SNOOD_TYPE_ROCK;
		case ":": 
			return SnoodTypeEnum.SNOOD_TYPE_JOKER;
		case ";": 
			return SnoodTypeEnum.SNOOD_TYPE_WILDCARD;
		default:
			return SnoodTypeEnum.SNOOD_TYPE_INVALID;
		}
	}
	
	/// <summary>
	/// Replaces the grid with the board a packed string describes: the vise is set from the leading
	/// zero rows, existing snoods are retyped in place, missing ones are created, and cells that
	/// become empty explode.
	/// </summary>
	public void updateFromString(string boardUpdateIn)
	{
		int col;
		int row;
		
		Snood snood;
		
		SnoodTypeEnum newSnoodType;
		
		string snoodTypeString;
		int index;
		
		string boardUpdate = boardUpdateIn;
		
		//Calc the new vise offset;
		
		string strip = boardUpdate.Substring(0,9);
		
		destYViseOffset = SnoodBoard.STARTING_VISE_OFFSET;
		
		// Each leading all-zero row of nine cells is one row the ceiling has moved down; strip
		// them and lower the target offset one piece height per row. Example: two zero rows give
		// STARTING_VISE_OFFSET minus two SNOOD_HEIGHTs. A string that is all zero rows is an empty
		// board and keeps the starting offset; one shorter than nine characters makes Substring throw.
		while(strip.CompareTo("000000000") == 0 && boardUpdate.TrimStart('0').Length > 0)
		{
			destYViseOffset -= GameConstants.SNOOD_HEIGHT;
			boardUpdate = boardUpdate.Substring(9);
			strip = boardUpdate.Substring(0,9);
		}
		// The vise jumps straight to the new target rather than sliding there.
		yViseOffset = destYViseOffset;
		
		
		for(row = 0; row < 13; row ++)
		{
			for(col = 0; col < 9; col ++)
			{
				snood = getSnood(col, row);
				
				index = (row * 9 + col);
				
				// After n leading rows are stripped the string is 9 * n characters shorter, so the
				// last n board rows fall past its end and are emptied by the else branch below.
				if(index < boardUpdate.Length)
				{
					snoodTypeString = boardUpdate.Substring(index, 1);
					newSnoodType = getSnoodTypeFromString(snoodTypeString);
					
					if(newSnoodType != SnoodTypeEnum.SNOOD_TYPE_INVALID)
					{
						// An existing snood only gets its type changed; its state and mood stay as
						// they were.
						if(snood != null)
						{
							snood.type = newSnoodType;							
						} 
						else
						{
							// New snoods start neutral and in-board in the current snood set,
							// placed at the current vise offset.
							snood = GameManager.InstanciateSnood();
							snood.InitSnood(newSnoodType, SnoodMoodEnum.SNOOD_MOOD_NEUTRAL, gameManager.options.snoodSet, SnoodStateEnum.SNOOD_STATE_IN_BOARD , 0, 0, gameManager, gameplayManager);
							snood.row = row;
							snood.col = col;
							snood.xPos = getXPosition(col, row);
							snood.yPos = getYPosition(col, row); 
							snood.draw();
							setSnood(snood, col, row);							
						}
					}
					else // Wipe all snoods maped by a 0
					{
						if(snood != null) 
						{
							// Cells that become empty go through the normal explosion, so draw
							// removes them after SNOOD_LOB_DURATION.
							snood.setState(SnoodStateEnum.SNOOD_STATE_EXPLODING);
							explodingSnoodGroup.Add(snood);
						}
					}   
				}
				else
				{
					if(snood != null)
					{
						snood.setState(SnoodStateEnum.SNOOD_STATE_EXPLODING);
						explodingSnoodGroup.Add(snood);
					}
				}
			}
		}		
	}

	/// <summary>
	/// Marks every snood reachable from row 0 or from a starter snood, then drops the rest and
	/// returns how many it dropped.
	/// </summary>
	public int updateConnections()
	{
		int row;
		int col;
		
		Snood snood;
		
		int numFalling = 0;
		
		for(col=0; col<9; col++)
		{
			for(row=0; row<13; row++)
			{
				snood = getSnood(col, row);
				if(snood != null)
				{
					snood.connected = false;
				}
			}
		}
		
		// Flood starts only from non-falling, non-exploding snoods in row 0 or flagged as starter
		// snoods.
		for(col=0; col<9; col++)
		{
			for(row=0; row<13; row++)
			{							
				snood = getSnood(col, row);
				if(snood != null && snood.state != SnoodStateEnum.SNOOD_STATE_FALLING && snood.state != SnoodStateEnum.SNOOD_STATE_EXPLODING)
				{
					if(row == 0 || snood.starterSnood)
					{
						recursiveMarkConnected(row, col);
					}						
				}
			}
		}
		
		for(col=0; col<9; col++)
		{
			for(row=0; row<13; row++)
			{
				snood = getSnood(col, row);
				if(snood != null && !snood.connected && snood.state != SnoodStateEnum.SNOOD_STATE_EXPLODING)
				{
					// A rock that is not in the board state, such as one shaking, stays put even
					// when unconnected.
					if(snood.type != SnoodTypeEnum.SNOOD_TYPE_ROCK || snood.state == SnoodStateEnum.SNOOD_STATE_IN_BOARD)
					{
						snood.setState(SnoodStateEnum.SNOOD_STATE_FALLING);
						numFalling ++;
					}
				}
			}
		}
		
		return numFalling;		
	}

	/// <summary>
	/// Flood fill over the six hex neighbours that sets connected; falling and exploding snoods
	/// stop the spread.
	/// </summary>
	private void recursiveMarkConnected(int row, int col)
	{
		int rowMod;
		Snood snood;
		
		// Odd rows are shifted right, so their upper and lower neighbours sit at col and col + 1;
		// even rows use col - 1 and col.
		rowMod = row % 2;
		
		snood = getSnood(col, row);
		
		// getSnood wraps an out-of-range column into the next or previous row, so the explicit row
		// and column checks turn those wrapped hits away.
		if(snood != null && !snood.connected && row >= 0 && row < 13 && col >= 0 && col < 9 && snood.state != SnoodStateEnum.SNOOD_STATE_FALLING && snood.state != SnoodStateEnum.SNOOD_STATE_EXPLODING)
		{
			snood.connected = true;
			
			// call self on 6 neighbors
			recursiveMarkConnected(row - 1, col - 1 + rowMod);
			
			recursiveMarkConnected(row - 1, col + rowMod);
			
			recursiveMarkConnected(row, col - 1);
			
			recursiveMarkConnected(row, col + 1);
			
			recursiveMarkConnected(row + 1, col - 1 + rowMod);
			
			recursiveMarkConnected(row + 1, col + rowMod);
		}
	}
	
	
	/// <summary>
	/// Resets every starterNodeVisited flag, then starts the starter-flag clear from one cell.
	/// </summary>
	void startClearStarterRecursion(int row, int col, int fromRow, int fromCol)
	{
		for(int clearRow=0; clearRow<13; clearRow++)
		{
			for(int clearCol=0; clearCol<9; clearCol++)
			{
				Snood snood = getSnood(clearCol, clearRow);
				if(snood != null)
				{
					snood.starterNodeVisited = false;
				}
			}
		}
		
		recursiveClearStarter(row, col, fromRow, fromCol);
	}
	
	/// <summary>
	/// Clears starterSnood across the whole run of snoods connected to the start cell;
	/// starterNodeVisited stops revisits, and each step skips the cell it came from.
	/// </summary>
	private void recursiveClearStarter(int row, int col, int fromRow, int fromCol)
	{
		int rowMod;
		Snood snood;
		
		
		rowMod = row % 2;
		
		snood = getSnood(col, row);
		
		if(snood != null && snood.starterNodeVisited==false && row >= 0 && row < 13 && col >= 0 && col < 9)
		{
			snood.starterSnood = false;
			snood.starterNodeVisited = true;
			// call self on 6 neighbors
			
			if(row - 1 != fromRow || (col - 1 + rowMod) != fromCol){
				// Same six neighbours as recursiveMarkConnected, each tried only if it is not the
				// cell the call came from.
				recursiveClearStarter(row - 1, col - 1 + rowMod, row, col);
			}
			
			if(row - 1 != fromRow || (col + rowMod) != fromCol){
				recursiveClearStarter(row - 1, col + rowMod, row, col);
			}
			
			if(row != fromRow || (col - 1) != fromCol){
				recursiveClearStarter(row, col - 1, row, col);
			}
			
			if(row != fromRow || (col + 1) != fromCol){
				recursiveClearStarter(row, col + 1, row, col);
			}
			
			if((row + 1) != fromRow || ((col - 1 + rowMod)) != fromCol){
				recursiveClearStarter(row + 1, col - 1 + rowMod, row, col);
			}
			
			if((row + 1) != fromRow || ((col + rowMod)) != fromCol){
				recursiveClearStarter(row + 1, col + rowMod, row, col);
			}                               
		}
	}
	
	/// <summary>
	/// Odd rows are the staggered ones.
	/// </summary>
	private bool rowIsOffset(int row) 
	{
		bool offset = false;
		
		if (row % 2 == 1) {
			offset = true;
		}
		
		return offset;
	}
	
	public void setFiringDestinationCell(int col, int row)
	{
		firingDestCellCol = col;
		firingDestCellRow = row;
	}
	
	public void showBoard()
	{
		int row;
		int col;
		Snood snood;
		int index;
		
		for(row=0; row<13; row ++)
		{
			for(col=0; col<9; col ++)
			{
				index = (row * 9 + col);
				snood = snoodArray[index];
			}
		}
	}
	
	public float getYViseOffset()
	{
		return yViseOffset;
	}
	
	/// <summary>
	/// Positive while the vise is still moving down toward its target.
	/// </summary>
	public float getViseMoving()
	{
		return yViseOffset - destYViseOffset;
	}
	
	/// <summary>
	/// True while anything is still in progress (shot, fall, rock, explosion, death or joker);
	/// lobSnoodIfOneAvailable only launches a lob when this is false.
	/// </summary>
	bool canLob()
	{
		return snoodBeingFired != null || snoodCurrentlyFalling || rockSnoodActive || explodingSnoodGroup.Count != 0 || dying || jokerSnoodActive;
	}
	
	/// <summary>
	/// Takes the first queued incoming type and shows it asleep at the thumbnail point as the snood
	/// waiting to be lobbed.
	/// </summary>
	void createNewSnoodToBeLobbed()
	{
		SnoodTypeEnum type;
		string typeString = snoodsToBeLobbed[0];
		// Remove the snood just grabbed
		snoodsToBeLobbed.RemoveAt(0);
		if(typeString == string.Empty)
		{
			type = gameManager.getRandomSnoodType(gameplayManager.snoodRand);
		}
		else
		{
			// A non-empty entry must be the integer value of a type; int.Parse throws on any other
			// text.
			type = (SnoodTypeEnum)(int.Parse(typeString));
		}
		
		snoodToBeLobbed = GameManager.InstanciateSnood();
		snoodToBeLobbed.InitSnood(type, SnoodMoodEnum.SNOOD_MOOD_ASLEEP, gameManager.options.snoodSet, SnoodStateEnum.SNOOD_STATE_ON_MINIBOARD , 0, 0, gameManager, gameplayManager);
		snoodToBeLobbed.xPos = gameplayManager.thumbnailPoint.x;
		snoodToBeLobbed.yPos = gameplayManager.thumbnailPoint.y;
		snoodToBeLobbed.draw();
		snoodToBeLobbed.lobScale = 1.0f;
		AudioManager.PlayRandomLaugh();
	}
	
	/// <summary>
	/// Starts showing a snood flying to the other board, from the given board point shifted by
	/// snoodBoardMatrix; it does nothing while one is already on its way.
	/// </summary>
	void showSendingSnoodLob(Vector2 position, SnoodTypeEnum snoodType)
	{
		if(snoodBeingSent == null)
		{
			snoodBeingSent = GameManager.InstanciateSnood();
			snoodBeingSent.InitSnood(snoodType, SnoodMoodEnum.SNOOD_MOOD_ASLEEP, gameManager.options.snoodSet, SnoodStateEnum.SNOOD_STATE_ON_MINIBOARD , 0, 0, gameManager, gameplayManager);
			snoodBeingSentStartPos = new Vector2(position.x + snoodBoardMatrix.x, position.y + snoodBoardMatrix.y);
			snoodBeingSent.xPos = snoodBeingSentStartPos.x;
			snoodBeingSent.yPos = snoodBeingSentStartPos.y;
			snoodBeingSent.draw();
			
			snoodBeingSentTime = 0.0f;
		}
	}
	
	/// <summary>
	/// Linear blend: start 0, end 8, interp 0.25 gives 2.
	/// </summary>
	float interpolate( float start, float end, float interp)
	{
		return start + (end - start) * interp;
	}
	
	/// <summary>
	/// Moves snoodBeingSent toward the other playfield's thumbnail point and, on arrival, queues
	/// its type on that board; it needs a snood in flight, and the other playfield is index 1 -
	/// playfieldIndex.
	/// </summary>
	public void updateSnoodBeingSent(float deltaTime)
	{
		snoodBeingSentTime += deltaTime;
		
		// Progress runs from 0 to 1 over SNOOD_LOB_DURATION and is clamped so arrival is seen
		// exactly once.
		float interp = Mathf.Min(snoodBeingSentTime / SNOOD_LOB_DURATION, 1.0f);
		
		Vector2 start = snoodBeingSentStartPos;
		Vector2 end = gameManager.gameplayManagerArray[1 - gameplayManager.playfieldIndex].thumbnailPoint;
		
		if(interp != 1.0f)
		{
			snoodBeingSent.xPos = interpolate(start.x, end.x, interp);
			snoodBeingSent.yPos = interpolate(start.y, end.y, interp);
			// The scale rises from 1 to 2 at the midpoint (0.25 s) and back, giving a hop.
			snoodBeingSent.lobScale = 1.0f + Mathf.Sin(interp * (float)(Mathf.PI));
		}
		else
		{
			// Send the snood to the other side
			gameManager.gameplayManagerArray[1 - gameplayManager.playfieldIndex].snoodBoard.snoodsToBeLobbed.Add(((int)snoodBeingSent.type).ToString());
			// Destroyed once its type string has been queued on the other board.
			snoodBeingSent.Destroy();
			snoodBeingSent = null;
		}
	}
	
	/// <summary>
	/// Flies snoodBeingLobbed from this board's thumbnail point to its target cell over
	/// SNOOD_LOB_DURATION, then lands it through attachSnoodToBoard.
	/// </summary>
	public void updateSnoodBeingLobbed(float deltaTime)
	{
		snoodBeingLobbedTime += deltaTime;
		
		float interp = Mathf.Min(snoodBeingLobbedTime / SNOOD_LOB_DURATION, 1.0f);
		
		// Source is 2D
		Vector2 start = gameplayManager.thumbnailPoint;
		// Destination is 2D
		Vector2 end = snoodBeingLobbedEndPos;
		
		if(interp != 1.0f)
		{
			// The target is board-relative, so snoodBoardMatrix is added only while the snood is
			// in flight.
			snoodBeingLobbed.xPos = interpolate(start.x, end.x + snoodBoardMatrix.x, interp);
			snoodBeingLobbed.yPos = interpolate(start.y, end.y + snoodBoardMatrix.y, interp);
			snoodBeingLobbed.lobScale = 1.0f + Mathf.Sin(interp * (float)(Mathf.PI)); // parent bounce
		}
		else
		{
			snoodBeingLobbed.lobScale = 1.0f;
			// snoodBeingLobbedRowCol holds the column in x and the row in y.
			attachSnoodToBoard(snoodBeingLobbed, (int)snoodBeingLobbedRowCol.x, (int)snoodBeingLobbedRowCol.y);
			snoodBeingLobbed = null;
		}
	}
	
	/// <summary>
	/// Picks a cell for an incoming lob: finds the open spot in each column, then takes the first
	/// column in a mixed order whose spot is no lower than the deepest spot row found; the result
	/// is (column, row).
	/// </summary>
	Vector3 getSpotToLobSnood()
	{
		int row;
		int col;
		int transition = -1;
		
		int i;
		
		int[] moveTo = new int[9];

		int topMostRow = 0;
		bool lastSnoodPresent;
		Snood snood;

		// randomly choose a direction to move
		int[] shuffled = new int[9];
		// Mixes the column order by swapping each position with one chosen by lobRand.
		for(col = 0; col < 9; ++col)
		{
			shuffled[col] = col;
		}
		
		for(col = 0; col < 9; ++col)
		{
			int rand = gameManager.seededRandomInt(gameplayManager.lobRand, 0, 8);
			int temp = shuffled[col];
			shuffled[col] = shuffled[rand];
			shuffled[rand] = temp;
		}
		
		// Scans each column from row 12 up. Each snood with an empty cell under it sets the spot
		// to the row below it, and the highest such snood wins; an empty column gets row 0.
		// Example: snoods in rows 0 to 3 give row 4.
		for(col = 0; col < 9; col ++)
		{
			lastSnoodPresent = false;
			
			// find the topmost place a snood can be lobbed
			for(row = 12; row >= 0; row --)
			{
				snood = getSnood(col, row);
				if(snood != null || row == 0)
				{
					if(lastSnoodPresent == false)
					{
						if(snood != null)
						{
							moveTo[col] = row + 1;
						}
						else
						{
							moveTo[col] = row;
						}
						
						// topMostRow keeps the largest row at which a spot was set, the snood's
						// own row, so a spot directly under it is one row lower.
						if(row > topMostRow)
						{
							topMostRow = row;
						}
					}	
				}
				
				lastSnoodPresent = (snood != null);
				
			} // end of 'for row'	
		}  // end of 'for col'  
		
		// search for the first column where the topmost spot is less or equal to topMost row and stop there
		for(col = 0; col < 9; ++col)
		{
			// When no column qualifies, the last column in the mixed order is used.
			i = shuffled[col];
			transition = i;
			if(moveTo[transition] <= topMostRow)
			{
				break;
			}
		}
		
		// The Vector2 is widened to the Vector3 return type with z = 0.
		return new Vector2(transition, moveTo[transition]);
	}
	
	/// <summary>
	/// Launches the waiting snood once canLob reports nothing in progress. Only playfield 0 chooses
	/// a target and records the lob on gameplayManager; other playfields use whatever cell
	/// snoodBeingLobbedRowCol already holds.
	/// </summary>
	public void lobSnoodIfOneAvailable()
	{
		if(snoodToBeLobbed != null)
		{
			if(!canLob())
			{
				snoodBeingLobbed = snoodToBeLobbed;
				snoodToBeLobbed = null;
				if( gameplayManager.playfieldIndex == 0 )
				{
					snoodBeingLobbedRowCol = getSpotToLobSnood();
					gameplayManager.lobbingSnood = true;
					gameplayManager.lastGunAngle = gameplayManager.gun.gunAngleRad;
					gameplayManager.lastFiredType = snoodBeingLobbed.type;
				}
				
				// The end point uses the resting cell position plus the vise offset at launch
				// time.
				snoodBeingLobbedEndPos = new Vector2(getPosX((int)snoodBeingLobbedRowCol.x, (int)snoodBeingLobbedRowCol.y), getPosY((int)snoodBeingLobbedRowCol.x, (int)snoodBeingLobbedRowCol.y) + yViseOffset);
				
				snoodBeingLobbed.setState(SnoodStateEnum.SNOOD_STATE_BEING_LOBBED);
				snoodBeingLobbedTime = 0.0f;
			}
		}
	}
}
