/*
 * Runs the launcher. It holds the snood loaded in the gun and the one waiting on deck, drives an
 * energy meter and works out in advance the path a shot will take. init must run after
 * construction, because isFiringEnabled returns false while either snood is missing. fireSnood
 * checks isFiringEnabled, then getSnoodFireInfo walks the shot across the board, picks the
 * destination cell and stores the sampled path in xTrail/yTrail. getXYTrail later replays that
 * path against fireTimer. Each UpdateGun call advances the timers, moves the deck snood into the
 * gun after a frame countdown and eases energyAmount toward energyTarget, while draw turns the
 * cannon and slides the energy bar.
 */
using UnityEngine;

public class Gun
{
	/// <summary>
	/// Step length used to trace a shot: vx and vy are this times cos and sin of the gun angle, and
	/// each trace step advances a third of that, so at π/2 y grows by about 0.053 per step.
	/// </summary>
	private float SNOOD_FIRE_MAGNITUDE = 0.16f;
	private float ENERGY_FRAMERATE = 125f;
	/// <summary>
	/// Energy added per ordinary shot outside Time Attack, scaled by incrementEnergyPercent's story
	/// multiplier.
	/// </summary>
	private float ENERGY_INCREMENT_PER_SHOT = 0.12f;
	/// <summary>
	/// Seconds for each half of the red/yellow colour cycle in draw; a full cycle takes twice this.
	/// </summary>
	public const float ENERGY_COLOR_CHANGE_TIME = 1f;
	/// <summary>
	/// Cooldown between shots, measured in fireTimer units.
	/// </summary>
	private float MINIMUM_TIME_BETWEEN_FIRINGS = 0.5f;
	private float BARREL_WIDTH = 0.24f;
	private float BARREL_HEIGHT = 0.48f;
	private float GUN_ANGLE_STEP = 0.015f;
	public float SNOOD_ON_DECK_X_POSITION = 26f;
	public float SNOOD_ON_DECK_Y_POSITION = 445f;
	/// <summary>
	/// Where the loaded snood sits and where every trace in getSnoodFireInfo starts.
	/// </summary>
	public static float SNOOD_NEXT_TO_FIRE_X_POSITION = 155f;
	public static float SNOOD_NEXT_TO_FIRE_Y_POSITION = 445f;
	private float MAX_POSITIONS_IN_TRAIL = 1500f;
	/// <summary>
	/// Counted in UpdateGun calls, not in time: the gun stays empty for this many updates after a
	/// shot.
	/// </summary>
	public int DECK_TO_GUN_FRAMES = 12;
	/// <summary>
	/// Per-difficulty rates at which energyTarget rises per unit of deltaTime in Time Attack; at
	/// 0.03 it passes 1 after about 33.3 units, which pushes the board down.
	/// </summary>
	private float CHILD_ENERGY_VELOCITY = 0.01f;
	private float EASY_ENERGY_VELOCITY = 0.02f;
	private float MEDIUM_ENERGY_VELOCITY = 0.03f;
	private float HARD_ENERGY_VELOCITY = 0.04f;
	private float EVIL_ENERGY_VELOCITY = 0.05f;
	/// <summary>
	/// Time credited per trail point, so trailTotalTime equals the point count divided by 180 and
	/// playback covers 180 points per unit of fireTimer.
	/// </summary>
	private const float TRAIL_STEP = 1f / 180f;
	private Object[] gunArray;
	private Object[] energyArray;
	public Vector2 gunPivot;
	/// <summary>
	/// π/2 points straight up; draw turns the difference from π/2 into the cannon's rotation.
	/// </summary>
	public float gunAngleRad;
	public int deckToGunFrameCounter;
	private float energyScaler;
	private int energyFrame;
	private float energyAngle;
	/// <summary>
	/// Displayed meter fill from 0 to 1; UpdateGun moves it toward energyTarget, which holds the
	/// real value.
	/// </summary>
	public float energyAmount;
	public float energyTarget;
	private float top;
	private float bottom;
	private float left;
	private float right;
	/// <summary>
	/// fireTimer collects every deltaTime and timeLastFired records it at each shot. Starting at -1
	/// lets the first shot pass the cooldown check: -1 &gt; 0 - 0.5 is false.
	/// </summary>
	private float fireTimer;
	private float timeLastFired;
	/// <summary>
	/// Parallel lists of the traced shot positions, always added to and trimmed together.
	/// </summary>
	private System.Collections.Generic.List<float> xTrail;
	private System.Collections.Generic.List<float> yTrail;
	private float trailTotalTime;
	private Vector3 tempAngle = Vector3.zero;
	private GameManager gameManager;
	private GameplayManager gameplayManager;
	private SnoodBoard snoodBoard;
	public Snood snoodNextToFire;
	public Snood snoodOnDeck;
	/// <summary>
	/// Lets the first deck snood of a continued game take the saved type; it is cleared once that
	/// happens.
	/// </summary>
	public bool firstSnoodGottenOnDeck;
	/// <summary>
	/// Wall bounces counted during the most recent trace.
	/// </summary>
	public int numBanksLastFired;
	/// <summary>
	/// Set by a shot; UpdateGun clears it once firing is allowed again on playfield 0 and then asks
	/// the board to lob.
	/// </summary>
	public bool justFired;
	private PackedSprite spriteCannon;
	private PackedSprite spriteEnergy;
	private Vector3 tempEnergyPosition;
	private float energyColorChangeTimer;
	private SnoodSetVariables setVars;
	/// <summary>
	/// Set when a trace found no empty cell; fireSnood then leaves everything as it was.
	/// </summary>
	public bool couldntFire;
	
	public Gun (GameManager gameManagerIn, GameplayManager gameplayManagerIn)
	{
		gameManagerIn.SetupGunPositions(this);
		
		gameManager = gameManagerIn;
		gameplayManager = gameplayManagerIn;
		
		snoodBoard = gameplayManager.snoodBoard;
	
		// A restored game sets both values, so the meter starts full at the saved level with no
		// easing.
		if (gameManager.continuingFromSavedGame)
		{
			energyAmount = gameplayManager.savedEnergy;
			energyTarget = gameplayManager.savedEnergy;
		}
		else
		{
			energyAmount = 0;
			energyTarget = 0;
		}
		
		firstSnoodGottenOnDeck = true;
		
		timeLastFired = -1f;
		fireTimer = 0f;
		
		deckToGunFrameCounter = 0;
		
		gunAngleRad = Mathf.PI/2;
		
		spriteCannon = GameManager.cannon.GetComponent<PackedSprite>();
		spriteEnergy = GameManager.energy.GetComponent<PackedSprite>();
		
		// Keeps the bar's y and z; draw only rewrites x.
		tempEnergyPosition = spriteEnergy.transform.localPosition;
		
		
		setVars = SnoodSetManager.GetSetVariables(gameManager.options.snoodSet);
	}
	
	/// <summary>
	/// The gun snood is made before the deck snood, and both must exist before firing is possible.
	/// </summary>
	public void init()
	{
		createInitialSnoodInGun();
		createNewOnDeckSnood();
	}
	
	/// <summary>
	/// Both slots end null, so isFiringEnabled stays false until new snoods are created.
	/// </summary>
	public void RemoveAllSnoods()
	{
		if (snoodNextToFire != null)
		{
			snoodNextToFire.Destroy();
			snoodNextToFire = null;
		}

		if (snoodOnDeck != null)
		{
			snoodOnDeck.Destroy();
			snoodOnDeck = null;
		}	
	}
	
	public void UpdateGun(float deltaTime)
	{
		int lastEnergyFrame = energyFrame;
		// Largest meter change per update: with deltaTime 0.04 the bar moves at most 0.01.
		float energyDelta = deltaTime / 4f;
		float energyScaler;
		int k = 0;
		
		fireTimer += deltaTime;
		
		// Time Attack energy rises only on the first playfield and only while no style animation
		// plays.
		if (gameManager.options.mode == GameModeEnum.TimeAttack && gameplayManager.playfieldIndex == 0 && !gameplayManager.styleBonus.styleAnimationPlaying)
		{
			energyTarget += getEnergyVelocity()*deltaTime;
			
			// Overflow pushes the board down and resets the target to 0, which the step below then
			// eases the meter down to. The angle is recorded and the fired type is marked invalid
			// because no snood caused this change.
			if (energyTarget > 1)
			{
				snoodBoard.pushDown();
				energyTarget = 0;
				gameplayManager.lastGunAngle = gunAngleRad;
				gameplayManager.lastFiredType = SnoodTypeEnum.SNOOD_TYPE_INVALID;
				snoodBoard.boardChanged = true;
			}
		}
		
		//off deck and into gun
		if ( deckToGunFrameCounter > 0 )
		{
			// When the countdown reaches 0, the deck snood moves to the gun position and a new
			// deck snood is made.
			--deckToGunFrameCounter;
			if ( deckToGunFrameCounter == 0 )
			{
				snoodNextToFire = snoodOnDeck;
				
				snoodNextToFire.state = SnoodStateEnum.SNOOD_STATE_IN_GUN;
				snoodNextToFire.xPos = SNOOD_NEXT_TO_FIRE_X_POSITION;
				snoodNextToFire.yPos = SNOOD_NEXT_TO_FIRE_Y_POSITION;
				
				createNewOnDeckSnood();
			}
		}
		
		//move energy meter if needed
		if (energyAmount != energyTarget)
		{
			if (energyAmount > energyTarget)
			{
				// Clamping means the meter never overshoots the target in either direction.
				energyAmount = Mathf.Max(energyAmount - energyDelta, energyTarget);
			}
			else
			{
				energyAmount = Mathf.Min(energyAmount + energyDelta, energyTarget);
			}
		}
		
		//twinkle energies
		if (energyAmount > 0.76f)
		{
			// Above 0.76 the angle advances and wraps within 2π; below it, it is held at 1.5π.
			energyAngle = (energyAngle + (deltaTime/250))%(Mathf.PI*2);
			energyScaler = Mathf.Sin(energyAngle);

		}
		else
		{
			energyAngle = Mathf.PI*1.5f;
		}
		
		//update next snoods
		if (snoodNextToFire != null)
		{
			snoodNextToFire.UpdateSnood(deltaTime);
		}
		
		if (snoodOnDeck != null)
		{
			snoodOnDeck.UpdateSnood(deltaTime);
		}

		//check if show's complete
		if (gameplayManager.gunEnabled && justFired && isFiringEnabled() && gameplayManager.playfieldIndex == 0)
		{
			justFired = false;
			gameplayManager.snoodBoard.lobSnoodIfOneAvailable();
		}
	}

	public void draw()
	{
		// Converts the difference from straight up into degrees: π/3 gives -30°.
		tempAngle.z = ((gunAngleRad-Mathf.PI/2)*(180/Mathf.PI));
		
		spriteCannon.transform.eulerAngles = tempAngle;
		
		// energyAmount 0.5 places the bar halfway between the set's empty and full positions.
		tempEnergyPosition.x = Mathf.Lerp(setVars.energy0XPosition, setVars.energy100XPosition, energyAmount);
		spriteEnergy.transform.localPosition = tempEnergyPosition;
	
		// Uses Time.deltaTime. From 0 to 1 s the colour goes red to yellow, from 1 to 2 s back
		// again (at 1.25 s the blend is 0.75 toward yellow), and then it restarts.
		energyColorChangeTimer += Time.deltaTime;
		if (energyColorChangeTimer > ENERGY_COLOR_CHANGE_TIME)
		{
			spriteEnergy.Color = Color.Lerp(Color.red, Color.yellow, 1.0f - (energyColorChangeTimer - ENERGY_COLOR_CHANGE_TIME)/ENERGY_COLOR_CHANGE_TIME);
		}
		else
		{
			spriteEnergy.Color = Color.Lerp(Color.red, Color.yellow, (energyColorChangeTimer)/ENERGY_COLOR_CHANGE_TIME);
		}
		
		if (energyColorChangeTimer > ENERGY_COLOR_CHANGE_TIME*2)
		{
			energyColorChangeTimer = 0;
		}
	}
	
	/// <summary>
	/// Stores the playfield bounds.
	/// </summary>
	public void resize(Rect playfieldRect)
	{
		left = playfieldRect.x;
		right = left + playfieldRect.width;
		top = playfieldRect.y;
		bottom = top + playfieldRect.height;
		
		float gunScaler = playfieldRect.width/320f;
		int tackShift = 0;
		int energyShift = 0;
	}
	
	public bool isFiringEnabled() 
	{
		// Blocked while a shot is in flight, a snood falls, a rock or joker is active, a group
		// explodes, the board is dying, the meter is still rising, the cooldown runs or either
		// slot is empty. Cooldown example: with a last shot at 3.0, fireTimer 3.3 blocks (3.0 >
		// 2.8) and 3.6 allows.
		if (snoodBoard.snoodBeingFired != null || 
			snoodBoard.snoodCurrentlyFalling || 
			snoodBoard.rockSnoodActive ||
			snoodBoard.explodingSnoodGroup.Count != 0 ||
			snoodBoard.dying || 
			snoodBoard.jokerSnoodActive || 
			energyAmount < energyTarget || 
			timeLastFired > fireTimer - MINIMUM_TIME_BETWEEN_FIRINGS || 
			snoodNextToFire == null || snoodOnDeck == null) 
		{
			return false;
		}
		
		return true;
	}
	
	public bool getShootingTimeExpired()
	{
		// True once the time since the shot reaches the length of the traced path.
		return ((fireTimer - timeLastFired) >= trailTotalTime);
	}
	
	public Vector2 getXYTrail()
	{
		float fireTime;
		float frameTime;
		
		if (fireTimer < timeLastFired)
		{
			Debug.Log("Gun:GetXYTrail");
		}
		// Turns elapsed time into a fractional trail index and blends the two nearest points. With
		// 5 points and 60% of trailTotalTime elapsed, the index is 2.4, which gives 0.6 of point 2
		// plus 0.4 of point 3.
		fireTime = fireTimer - timeLastFired;
		// Capped at 1, so after the path ends the last point is returned.
		frameTime = Mathf.Min((fireTime/trailTotalTime), 1f);
		float trailIndex = frameTime * (xTrail.Count-1);
		int trailIndexWhole = (int)trailIndex;
		int trailIndex1Clamped = Mathf.Min(trailIndexWhole,xTrail.Count-1);
		// At the last point both indices match, so the result is that point exactly.
		int trailIndex2Clamped = Mathf.Min(trailIndexWhole+1,xTrail.Count-1);
		
		Vector2 result;
		float trailFractional = trailIndex - trailIndexWhole;
		float trailComplement = 1-trailFractional;
		
		result.x = trailComplement*xTrail[trailIndex1Clamped] + trailFractional*xTrail[trailIndex2Clamped];
		result.y = trailComplement*yTrail[trailIndex1Clamped] + trailFractional*yTrail[trailIndex2Clamped];
		return result;
	}
	
	public void fireSnood()
	{
		if (isFiringEnabled() == true)
		{
			// The trace must come first; it may set couldntFire, and on success it stores the
			// velocity and destination.
			getSnoodFireInfo();
			
			if (couldntFire == false)
			{
				gameplayManager.lastGunAngle = gunAngleRad;
				gameplayManager.lastFiredType = snoodNextToFire.type;
				justFired = true;
				snoodNextToFire.state = SnoodStateEnum.SNOOD_STATE_BEING_FIRED;
				// The board now holds the flying snood, which blocks isFiringEnabled until it
				// settles.
				snoodBoard.snoodBeingFired = snoodNextToFire;
				
				// Rock and joker shots add no energy, and Time Attack never adds energy per shot.
				if (snoodNextToFire.type != SnoodTypeEnum.SNOOD_TYPE_ROCK && snoodNextToFire.type != SnoodTypeEnum.SNOOD_TYPE_JOKER)
				{
					if (gameManager.options.mode != GameModeEnum.TimeAttack)
                    {
						incrementEnergyPercent(ENERGY_INCREMENT_PER_SHOT);
					}
				}
				
				deckToGunFrameCounter = DECK_TO_GUN_FRAMES;

				AudioManager.ins.fireSnood.Play();
				spriteCannon.PlayAnim(0);
				
				if (gameplayManager.playfieldIndex == 0)
                {
	                gameManager.gameStats.snoodsUsed++;
                }
				
				// The recorded time drives both the cooldown and getXYTrail playback.
				timeLastFired = fireTimer;
				
				// Empties the gun until the deck countdown refills it.
				snoodNextToFire = null;
			}
		}
	}
	
	private void getSnoodFireInfo()
	{
		float vx = SNOOD_FIRE_MAGNITUDE * Mathf.Cos(gunAngleRad);
		float vy = SNOOD_FIRE_MAGNITUDE * Mathf.Sin(gunAngleRad);
		float x0;
		float y0;
				
		x0 = SNOOD_NEXT_TO_FIRE_X_POSITION;
		y0 = SNOOD_NEXT_TO_FIRE_Y_POSITION;
		int finalRow = -1;
		int finalCol = -1;
		bool foundFinal = false;
		int i;
		// Probes at each step: upper-left, upper-right, then centre.
		float[] xoff = {-0.04f, 0.04f, 0f};
		float[] yoff = {0.04f, 0.04f, 0f};
		Vector2 cellXY;
		Snood s;
		float px;
		
		float leftEdge = Snood.leftEdge;
		float rightEdge = Snood.rightEdge;
		float topEdge = Snood.topEdge;

		trailTotalTime = 0f;
		numBanksLastFired = 0;
	
		xTrail = new System.Collections.Generic.List<float>();
		yTrail = new System.Collections.Generic.List<float>();
		
		while (foundFinal == false)
		{
			// Each step stops the trace when a probe hits a non-falling snood, or when the centre
			// probe finds an empty cell in row 0. Every other probe updates the candidate cell, so
			// the cell kept is the last empty one probed, even from a probe later in the same
			// step.
			for (i = 0; i < 3; i++)
			{
				cellXY = snoodBoard.getRowCol(x0 + xoff[i], y0 + yoff[i]);
				
				
				s = snoodBoard.getSnood((int)cellXY.x, (int)cellXY.y);
				
				//bar case
				if (i == 2 && cellXY.y == 0f && s == null)
				{
					foundFinal = true;
					finalRow = (int)cellXY.y;
					finalCol = (int)cellXY.x;
				}
				//shield case
				else if (s != null && s.state != SnoodStateEnum.SNOOD_STATE_FALLING)
				{
					foundFinal = true;
				}
				else
				{
					finalRow = (int)cellXY.y;
					finalCol = (int)cellXY.x;
				}
			}
			
			// Only points before the stop go on the trail.
			if (foundFinal == false)
			{
				xTrail.Add(x0);
				yTrail.Add(y0);
				trailTotalTime += TRAIL_STEP;
			}
			
			x0 += vx/3;
			y0 += vy/3;
			
			// A wall bounce mirrors x across the edge and reverses vx, so a point 0.02 past the
			// left edge is placed 0.02 inside it.
			if (x0 < leftEdge)
			{
				px = leftEdge - x0;
				x0 = leftEdge + px;
				vx = -vx;
				++numBanksLastFired;
			}
			else if (x0 > rightEdge)
			{
				px = rightEdge - x0;
				x0 = rightEdge + px;
				vx = -vx;
				++numBanksLastFired;
			}
		}
	
		// No empty cell was probed, so the snood is not fired.
		if (finalCol == -1)
		{
			couldntFire = true;	
	
			return;
		}
		
		snoodNextToFire.xPos = SNOOD_NEXT_TO_FIRE_X_POSITION;
		snoodNextToFire.yPos = SNOOD_NEXT_TO_FIRE_Y_POSITION;
		snoodNextToFire.setVelocity(vx, vy);
		
		x0 = snoodBoard.getXPosition(finalCol, finalRow);
		y0 = snoodBoard.getYPosition(finalCol, finalRow);
		
		// Removes trail points at or beyond the destination's y, so the path ends exactly at the
		// cell's position.
		while (yTrail.Count > 0 && yTrail[yTrail.Count-1] >= y0)
		{
			xTrail.RemoveAt(xTrail.Count-1);
			yTrail.RemoveAt(yTrail.Count-1);
			trailTotalTime -= TRAIL_STEP;
		}
		
		xTrail.Add(x0);
		yTrail.Add(y0);
		trailTotalTime += TRAIL_STEP;
		
		
		snoodBoard.setFiringDestinationCell(finalCol, finalRow);
	}
	
	public SnoodTypeEnum getValidNewSnoodType()
	{
		// Draws a random type. If the board holds only numbskulls, or no type at all, one new draw
		// is accepted. Otherwise draws repeat until the type is on the board, with an exception
		// after 100 retries.
		SnoodTypeEnum type = gameManager.getRandomSnoodType(gameplayManager.snoodRand);
		
		int cleanUp = 0;
		
		if ( snoodBoard.checkOnlyNumbskulls() )
		{
			type = gameManager.getRandomSnoodType(gameplayManager.snoodRand);
		}
		else if ( snoodBoard.getAnyTypePresent() == false )
		{
			type = gameManager.getRandomSnoodType(gameplayManager.snoodRand);
		}
		else
		{
			while ( snoodBoard.getIsTypePresent(type) == false )
			{
				++cleanUp;
				if ( cleanUp >= 100 )
				{
					throw new UnityException("Gun:getValidSnoodType Assert Counter >= 100");
				}
				type = gameManager.getRandomSnoodType(gameplayManager.snoodRand);
			}
		}
		
		return type;
	}
	
	private void createInitialSnoodInGun()
	{
		bool shouldBeOnSheet2 = false;
		
		// The draw still happens when a saved type replaces it, so the random sequence moves on
		// the same way either way.
		SnoodTypeEnum type = getValidNewSnoodType();
		
		
		if (gameManager.continuingFromSavedGame)
		{
			type = gameplayManager.savedSnoodTypeInGun;
		}
		
		// In mix mode each snood picks the classic sheet by a 50% roll. Story phase 0 step 0, or
		// the Classic set outside Story, forces the classic sheet.
		if (gameManager.story.getMixMode()) 
		{
			shouldBeOnSheet2 = (gameplayManager.snoodRand.nextFloat() < .5);
		}
	
		if (gameManager.options.mode == GameModeEnum.Story)
		{
			if (gameManager.story.phase == 0 && gameManager.story.step == 0)
			{
				shouldBeOnSheet2 = true;
			}
		}
		else
		if (gameManager.options.snoodSet == SnoodSet.Classic)
		{
			shouldBeOnSheet2 = true;
		}
		
		snoodNextToFire = GameManager.InstanciateSnood();
		snoodNextToFire.InitSnood(type, SnoodMoodEnum.SNOOD_MOOD_NEUTRAL, shouldBeOnSheet2 ? SnoodSet.Classic : SnoodSet.New, SnoodStateEnum.SNOOD_STATE_IN_GUN, 0, 0, gameManager, gameplayManager);
		snoodNextToFire.xPos = Gun.SNOOD_NEXT_TO_FIRE_X_POSITION;
		snoodNextToFire.yPos = Gun.SNOOD_NEXT_TO_FIRE_Y_POSITION;
		snoodNextToFire.draw();
	}

	/// <summary>
	/// Chance that a new deck snood becomes a magic type: 10% on Child, 6% on Easy, 3% on Medium,
	/// none on Hard or Evil.
	/// </summary>
	private float getCheeseFactor()
	{
		float factor = 0;
		switch (gameManager.options.getInGameDifficulty())
		{
		case DifficultyEnum.Child:
			factor = .1f;
			break;
		case DifficultyEnum.Easy:
			factor = .06f;
			break;
		case DifficultyEnum.Medium:
			factor = .03f;
			break;
		case DifficultyEnum.Hard:
			factor = 0;
			break;
		case DifficultyEnum.Evil:
			factor = 0;
			break;
		}

		return factor;
	}	
	
	private void createNewOnDeckSnood()
	{
		bool shouldBeOnSheet2 = false;
		SnoodTypeEnum type = getValidNewSnoodType();
		
		if (gameManager.options.gameType == GameTypeEnum.GAME_TYPE_MULTIPLAYER && gameplayManager.playfieldIndex == 1  && gameplayManager.player2Command != null)
		{
		}
		
		if (firstSnoodGottenOnDeck && gameManager.continuingFromSavedGame)
		{
			firstSnoodGottenOnDeck = false;
			type = gameplayManager.savedSnoodTypeOnDeck;		
		}
	
		// Outside Puzzle the roll is always made, even in story mix mode, where a hit changes
		// nothing.
		if (gameManager.options.mode != GameModeEnum.Puzzle && gameplayManager.snoodRand.nextFloat() < getCheeseFactor()) 
		{
			if ( !(gameManager.options.mode == GameModeEnum.Story && gameManager.story.getMixMode()) )
			{
				type = gameManager.getRandomMagicSnoodType(gameplayManager.snoodRand);
			}
		}					
	
		// In mix mode a rock overrides any earlier type: 10% at step 0, 8.3% at step 1, 6.7% after
		// that.
		if (gameManager.story.getMixMode())
		{
			shouldBeOnSheet2 = (gameplayManager.snoodRand.nextFloat() < .5);
			
			float thresh;
			
			if ( gameManager.story.step == 0 )
			{
				thresh = .1f;
			}
			else if ( gameManager.story.step == 1 )
			{
				thresh = .083f;
			}
			else
			{
				thresh = .067f;
			}
			
			if ( gameplayManager.snoodRand.nextFloat() < thresh )
			{
				type = SnoodTypeEnum.SNOOD_TYPE_ROCK;
			}
		}
	
		if (gameManager.options.mode == GameModeEnum.Story)
		{
			if (gameManager.story.phase == 0 && gameManager.story.step == 0)
			{
				shouldBeOnSheet2 = true;
			}
		}
		else
		if (gameManager.options.snoodSet == SnoodSet.Classic)
		{
			shouldBeOnSheet2 = true;
		}
		
		snoodOnDeck = GameManager.InstanciateSnood();
		snoodOnDeck.InitSnood(type, SnoodMoodEnum.SNOOD_MOOD_NEUTRAL, shouldBeOnSheet2 ? SnoodSet.Classic : SnoodSet.New, SnoodStateEnum.SNOOD_STATE_ON_DECK, 0, 0, gameManager, gameplayManager);
		snoodOnDeck.xPos = SNOOD_ON_DECK_X_POSITION;
		snoodOnDeck.yPos = SNOOD_ON_DECK_Y_POSITION;
		snoodOnDeck.draw();
	}
	
	private float getEnergyVelocity()
	{
		// Difficulties not listed fall back to the Child rate.
		float velocity = CHILD_ENERGY_VELOCITY;
		switch (gameManager.options.getInGameDifficulty())
		{
		case DifficultyEnum.Child:
			velocity = CHILD_ENERGY_VELOCITY;
			break;
		case DifficultyEnum.Easy:
			velocity = EASY_ENERGY_VELOCITY;
			break;
		case DifficultyEnum.Medium:
			velocity = MEDIUM_ENERGY_VELOCITY;
			break;
		case DifficultyEnum.Hard:
			velocity = HARD_ENERGY_VELOCITY;
			break;
		case DifficultyEnum.Evil:
			velocity = EVIL_ENERGY_VELOCITY;
			break;
		}

		return velocity;
	}
	
	public void incrementEnergyPercent(float increase)
	{
		// In story mix mode, step 0 halves the gain and step 1 cuts it to three quarters, so 0.12
		// becomes 0.06 at step 0.
		float mixMultiplier = 1;
		if (gameManager.options.mode == GameModeEnum.Story)
		{
			if (gameManager.story.getMixMode())
			{
				if(gameManager.story.step == 0)
				{
					mixMultiplier = 0.5f;
				}
				else if(gameManager.story.step == 1)
				{
					mixMultiplier = 0.75f;
				}
			}
		}
		
		energyTarget += increase * mixMultiplier;
	}
	
	public void decrementEnergyPercent(float decrease)
	{
		// Ignored in Time Attack. In story mix mode, step 0 doubles the loss and step 1 multiplies
		// it by 1.5. The result never drops below 0: a target of 0.1 minus 0.12 × 2 gives 0.
		float mixMultiplier = 1;
		
		if (gameManager.options.mode != GameModeEnum.TimeAttack)
	    {
			if (gameManager.options.mode == GameModeEnum.Story)
			{
				if (gameManager.story.getMixMode())
				{
					if(gameManager.story.step == 0)
					{
						mixMultiplier = 2f;
					}
					else if(gameManager.story.step == 1)
					{
						mixMultiplier = 1.5f;
					}
				}
			}
			
			energyTarget = Mathf.Max(0, energyTarget - decrease*mixMultiplier);
		}
	}
}
