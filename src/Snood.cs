/*
 * Provides a seeded Lehmer-style random generator and the per-snood component that moves, animates
 * and retires one game piece. InitSnood must run first. It creates the sprite object and stores
 * the managers that UpdateSnood and draw rely on, then runs one update and one draw. UpdateSnood
 * integrates motion, bounces off the shared static edges and advances each state's timers. draw
 * then turns state, mood and those timers into a transform and a sprite frame. setState applies
 * one-time entry values, and board cells change through snoodBoard.setSnood when a snood lands,
 * leaves or is destroyed; blink timing, shakes and new moods all draw from
 * gameplayManager.moodRand, so the order of these calls shifts that shared sequence.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each draw replaces seed with seed * 16807 mod 2147483647 and returns it, so the same starting
/// seed yields the same sequence of draws.
/// </summary>
public class SeededRand
{
    /// <summary>
    /// Holds the last value returned, so writing it directly changes what every later draw
    /// produces.
    /// </summary>
    public uint seed;

    public SeededRand()
    {
        seed = 1;
    }

    /// <summary>
    /// Restarting with the same value reproduces the same later draws.
    /// </summary>
    public void SetSeed(uint val)
    {
        seed = val;
    }

    public uint nextInt()
    {
        return gen();
    }

    public float nextFloat()
    {
        // Dividing by the modulus keeps results from 0 up to about 1, because gen never returns
        // more than 2147483646.
        return (float)gen() / 2147483647.0f;
    }

    /// <summary>
    /// Returns an integer from min to max with both ends included.
    /// </summary>
    public int nextIntRange(float min, float max)
    {
        // Widening each end by just under half gives every integer a near-equal share after
        // rounding; for min 0 and max 5, a draw of 0.1 gives -0.4999 + 5.9998 * 0.1 ≈ 0.1, which
        // rounds to 0.
        min -= 0.4999f;
        max += 0.4999f;
        return (int)Mathf.Round(min + (max - min) * nextFloat());
    }

    public float nextDoubleRange(float min, float max)
    {
        return min + (max - min) * nextFloat();
    }

    private uint gen()
    {
        // The assignment stores the new state and returns it in one step.
        return seed = (seed * 16807) % 2147483647;
    }
}

/**
 * A Snood is a character from the game. This includes standard snoods, magic snoods and the
 * special "Numbskull" snood.
 * 
 * A snood may be many different colors and enter many different moods. All snoods exist inside the
 * snood board, or are being "lobbed" or have just been "spread" from the "numbskull" snood.
 */
public class Snood : MonoBehaviour
{	
    private const float EXPLODE_TIME = 0.3f;
    private const int RANDOM_SNOODS = 1;
    private const int SNOOD_FORCE_PERCENT = 40;
    /// <summary>
    /// UpdateSnood multiplies its time step by 60, so these are units per 60 fps frame, and
    /// setState applies them on entering SNOOD_STATE_FALLING; negative values move the snood toward
    /// lower y.
    /// </summary>
    private const float SNOOD_FALL_VELOCITY = -0.03f;
    private const float SNOOD_FALL_ACCELERATION = -0.005f;
    /// <summary>
    /// Upper bound of the random x and y offset that draw adds to the shaking rock snood; the lower
    /// bound is 0.01.
    /// </summary>
    private const float SHAKE_MAGNITUDE = 0.05f;
    /// <summary>
    /// draw spreads these frames evenly over DISINTEGRATION_TIME for a disintegrating rock.
    /// </summary>
    private const int TOTAL_DISINTEGRATION_FRAMES = 4;
    private const float DISINTEGRATION_TIME = 0.4f;
    private const float SPREADING_TIME = 0.2f;
    /// <summary>
    /// A falling magic snood at or above this y that is not yet warping is aimed at the warp
    /// destination at MAGIC_SNOOD_WARP_SPEED per 60 fps frame.
    /// </summary>
    private const int MAGIC_SNOOD_Y_POS_WARP_THRESHOLD = 250;
	private const int MAGIC_SNOOD_WARP_DEST_X = 160;
	private const int MAGIC_SNOOD_WARP_DEST_Y = 460;
    private const float MAGIC_SNOOD_WARP_SPEED = 20.0f;
    private const float ANIMATION_FRAME_RATE = 15.0f;
    private const float TIME_BETWEEN_BLINKS_MIN = 4.0f;
    private const float TIME_BETWEEN_BLINKS_MAX = 20.0f;
    private const float TIME_OF_BLINK_MIN = 0.15f;
    private const float TIME_OF_BLINK_MAX = 0.25f;
    private const float DOUBLE_BLINK_TIME = 0.15f;
    /// <summary>
    /// Checked once per finished blink: with this chance the next blink comes DOUBLE_BLINK_TIME
    /// seconds later instead of 4 to 20 seconds later.
    /// </summary>
    private const float DOUBLE_BLINK_PERCENT = 0.15f;
    /// <summary>
    /// These replace any other scale that draw computed while the snood is in the gun or on deck.
    /// </summary>
    private const float NEXT_TO_FIRE_SCALE = .7f;
    private const float ON_DECK_SCALE = .9f;

    public SnoodStateEnum state;
    public SnoodTypeEnum type;
    public SnoodMoodEnum mood;
    
    /// <summary>
    /// When true, setRandomNewMood leaves the mood unchanged.
    /// </summary>
    public bool moodLocked;

    /// <summary>
    /// Board cell; note that snoodBoard calls take these in col, row order.
    /// </summary>
    public int row;
    public int col;
    /// <summary>
    /// xPos and yPos are integrated by UpdateSnood, but draw overwrites them while a non-magic
    /// snood is on deck.
    /// </summary>
    public float xPos;
    public float yPos;
    public float xVel;
    public float yVel;
    public float xAcc;
    public float yAcc;
    /// <summary>
    /// draw rotates by rotAngle / 2 degrees, so two units here show as one degree.
    /// </summary>
    public float rotAngle;
    public float rotVel;
    public bool connected;
    public bool starterSnood;
    public float explodingTime;
    /// <summary>
    /// Seconds spent disintegrating; setState resets this on entry to that state.
    /// </summary>
    public float disintegratingTime;
    /// <summary>
    /// Selects slot spreadingID + 1 in snoodBoard.spreadingSnoods and the number of snood widths
    /// the slide starts from.
    /// </summary>
    public int spreadingID;
    /// <summary>
    /// Only InitSnood resets this, so it is not cleared when setState changes the state.
    /// </summary>
    public float spreadingTime;
    /// <summary>
    /// Set when the warp velocity is applied so it is applied only once; InitSnood does not reset
    /// it.
    /// </summary>
    public bool warping;
    public bool starterNodeVisited;

    public bool blinking;
    public float timeOfNextBlink;
    public float blinkTimeToStop;
    /// <summary>
    /// Seconds spent in the board, advanced only in SNOOD_STATE_IN_BOARD; blink times are compared
    /// with it.
    /// </summary>
    public float timer;

    public SnoodSet snoodSet;
    /// <summary>
    /// A wake request that UpdateSnood carries out at its end.
    /// </summary>
    public bool wakeUpNextFrame;
    /// <summary>
    /// Counts wall bounces in UpdateSnood; InitSnood resets it.
    /// </summary>
    public int numBanks;

    // used to process connected components
    public List<Snood> group;

    // Managers
    private GameManager gameManager;
    private GameplayManager gameplayManager;
    private SnoodBoard snoodBoard;
    private PackedSprite sprite;
    
    // Debug and Visual hacks
    public static float leftEdge = 16;
    public static float rightEdge = 304;
    public static float topEdge = 16;
    public static float bottomEdge = 464;

    /// <summary>
    /// Multiplier that draw applies while the snood is being lobbed or is on the miniboard.
    /// </summary>
    public float lobScale = 1.0f;

    /* The standard snood sprite holds the free looking, blinking and angry
	 * faces on the first few frames.  The last few frames hold the non face
	 * ready, not ready, inactive, and about to lob animations.  The non face
	 * pictures are colorless white so the player can't memorize the colors.
	 * They are also shifted per lob, which provides the animated effect. */
    private readonly int[] onDeckFrames = { 13, 12, 4, 3 };

    /* A lookup table assisting in getting the moods right */
    private readonly int[] moodFrames = { 0, 2, 3, 5, 7, 11, 9, 10, 12 };
    
    private void Start()
    {
        
    }

    /* Inits the snood. */
    public void InitSnood(SnoodTypeEnum typeIn, SnoodMoodEnum moodIn, SnoodSet classicIn,
        SnoodStateEnum stateIn, int rowIn, int colIn, GameManager gameManagerIn,
        GameplayManager gameplayManagerIn)
    {
        // Create a new snood gameobject
        GameObject snoodObject = GameManager.InstanciateSnoodAsset(this, classicIn);

        // Grab the packed sprite from the instanced snood
        sprite = snoodObject.GetComponent<PackedSprite>();
                
        // Helpers
        gameManager = gameManagerIn;
        // snoodBoard is read through gameplayManager here, so gameplayManagerIn must not be null.
        // UpdateSnood and draw read these managers and sprite, which are only set here.
        gameplayManager = gameplayManagerIn;
        snoodBoard = gameplayManager.snoodBoard;
		
				
		// Setup Snood
        mood = moodIn;
		moodLocked = false;
        type = typeIn;
        state = stateIn;
        row = rowIn;
        col = colIn;

        // Motion and timers start at zero, but timer, warping, spreadingID and lobScale keep
        // whatever values they held.
        rotAngle = 0.0f;
        xPos = 0.0f;
        yPos = 0.0f;
        xVel = 0.0f;
        yVel = 0.0f;
        xAcc = 0.0f;
        yAcc = 0.0f;
        rotVel = 0.0f;
        connected = false;
        explodingTime = 0.0f;
        disintegratingTime = 0.0f;
        spreadingTime = 0.0f;
        blinking = false;
        timeOfNextBlink = 0.0f;
        blinkTimeToStop = 0.0f;
        wakeUpNextFrame = false;
        snoodSet = classicIn;
        numBanks = 0;

        // Update and draw
        UpdateSnood(0.001f);
        // The update just before this lets the state logic run once, so the first frame drawn
        // matches the resulting state.
        draw();
    }

    public void Destroy()
    {
        // Unity removes the GameObject at the end of the frame, so any code after this call in
        // UpdateSnood still runs on this instance.
        Destroy(this.gameObject);
    }

    public void UpdateSnood(float deltaTimeFloat)
    {
        // Note: we're using 60fps for our deltatime, since much of the original
        // values are tuned for 60fps
        deltaTimeFloat *= 60.0f;

        // Update using euler integration
        xPos += xVel * deltaTimeFloat;
        // Position moves with the old velocity before the velocity changes. At 30 fps the step is
        // 0.0333 * 60 = 2, so an xVel of 1 moves 2 units.
        xVel += xAcc * deltaTimeFloat;

        // Bouncing off the walls
        if (xPos < leftEdge)
        {
            // Reflects overshoot back inside: xPos 10 with leftEdge 16 gives a dist of 6 and a new
            // xPos of 22. Only one wall is handled per update.
            float dist = leftEdge - xPos;
            xPos = leftEdge + dist;
            xVel = -xVel;
            AudioManager.ins.snoodBounce.Play();
            numBanks++;
        }
        else if (xPos > rightEdge)
        {
            float dist = xPos - rightEdge;
            xPos = rightEdge - dist;
            xVel = -xVel;
            AudioManager.ins.snoodBounce.Play();
            numBanks++;
        }

        // Update euler integration
        yPos += yVel * deltaTimeFloat;
        yVel += yAcc * deltaTimeFloat;
        rotAngle += rotVel * deltaTimeFloat;

        switch (state)
        {
            case SnoodStateEnum.SNOOD_STATE_IN_BOARD:
                // Uses Time.deltaTime, not the scaled argument, so blink timing is in real
                // seconds.
                timer += Time.deltaTime;

                if (mood == SnoodMoodEnum.SNOOD_MOOD_SPECIAL || mood == SnoodMoodEnum.SNOOD_MOOD_VISE_ALERT ||
                    mood == SnoodMoodEnum.SNOOD_MOOD_HAPPY || mood == SnoodMoodEnum.SNOOD_MOOD_ASLEEP)
                {
                    /* They're always in the same pose */
                    blinking = false;
                }
                else if (mood == SnoodMoodEnum.SNOOD_MOOD_NEUTRAL || mood == SnoodMoodEnum.SNOOD_MOOD_ANGRY ||
                    mood == SnoodMoodEnum.SNOOD_MOOD_WORRIED || mood == SnoodMoodEnum.SNOOD_MOOD_SAD || mood == SnoodMoodEnum.SNOOD_MOOD_DYING)
                {
                    /* Blinking! */
                    if (!blinking)
                    {
                        // timeOfNextBlink starts at zero, so a snood blinks on its first in-board
                        // update in which timer is above zero.
                        if (timeOfNextBlink < timer)
                        {
                            blinking = true;
                            // Each blink lasts between 0.15 and 0.25 seconds.
                            blinkTimeToStop = timer + gameManager.seededRandomNumber(gameplayManager.moodRand, TIME_OF_BLINK_MIN, TIME_OF_BLINK_MAX);
                        }
                    }
                    else
                    {
                        if (blinkTimeToStop < timer)
                        {
                            timeOfNextBlink = timer + gameManager.seededRandomNumber(gameplayManager.moodRand, TIME_BETWEEN_BLINKS_MIN, TIME_BETWEEN_BLINKS_MAX);
                            // This draw happens at the end of every blink, so it advances moodRand
                            // whether or not a double blink follows.
                            if (gameplayManager.moodRand.nextFloat() < DOUBLE_BLINK_PERCENT)
                            {
                                timeOfNextBlink = timer + DOUBLE_BLINK_TIME;
                            }
                            blinking = false;
                        }
                    }
                }
                else
                {
                    Debug.Log("snood:update:SnoodStateEnum.SNOOD_STATE_IN_BOARD");
                }
                break;
            case SnoodStateEnum.SNOOD_STATE_FALLING:

                // A snood below bottomEdge either leaves the board or, if magic, waits to be
                // handed to the gun.
                if (yPos < bottomEdge)
                {
                    if (type == SnoodTypeEnum.SNOOD_TYPE_ROCK || type == SnoodTypeEnum.SNOOD_TYPE_JOKER || type == SnoodTypeEnum.SNOOD_TYPE_WILDCARD)
                    {
                        // If it's at the bottom fly into the gun!
                        if (gameplayManager.gun.deckToGunFrameCounter == 0)
                        {
                            // This is reached only when the gun's deck counter is 0. Otherwise the
                            // magic snood stays where it is and the check repeats on later
                            // updates.
                            gameplayManager.gun.snoodNextToFire.type = type;

                            /* Get rid of us, we're not drawable, we're stored in the gun */
                            snoodBoard.setSnood(null, col, row);

                            Destroy();
                        }
                    }
                    else
                    {
                        // Snoods fall off the screen
                        snoodBoard.setSnood(null, col, row);
                        Destroy();
                    }
                }
                else
                {
					// Magic snood free fall, the first part!
                    if ((type == SnoodTypeEnum.SNOOD_TYPE_ROCK || type == SnoodTypeEnum.SNOOD_TYPE_JOKER || type == SnoodTypeEnum.SNOOD_TYPE_WILDCARD) && yPos >= MAGIC_SNOOD_Y_POS_WARP_THRESHOLD && !warping)
                    {
                        // Set first so the warp velocity is applied only once.
                        warping = true;
                        
                        float xDist = MAGIC_SNOOD_WARP_DEST_X - xPos;
                        float yDist =  MAGIC_SNOOD_WARP_DEST_Y - yPos;
                        
                        // Get the angle
                        float angle = Mathf.Atan2(yDist, xDist);

                        // For xPos 100 and yPos 500, xDist is 60 and yDist is -40, giving a
                        // velocity of about (16.6, -11.1), which has a magnitude of 20.
                        setVelocity(MAGIC_SNOOD_WARP_SPEED * Mathf.Cos(angle), MAGIC_SNOOD_WARP_SPEED * Mathf.Sin(angle));
                        
                        // Nullify acceleration while warping back
                        xAcc = 0.0f;
                        // Without acceleration the warp keeps a constant speed and direction.
                        yAcc = 0.0f;
                        // play warp sound
                        AudioManager.ins.reverseGun.Play();
                    }
                }
                break;
            case SnoodStateEnum.SNOOD_STATE_BEING_FIRED:
                break;
            case SnoodStateEnum.SNOOD_STATE_ON_DECK:
            case SnoodStateEnum.SNOOD_STATE_IN_GUN:
            case SnoodStateEnum.SNOOD_STATE_EXPLODING:
                break;
            case SnoodStateEnum.SNOOD_STATE_ON_MINIBOARD:
            case SnoodStateEnum.SNOOD_STATE_BEING_LOBBED:
                break;
            case SnoodStateEnum.SNOOD_STATE_DISINTEGRATING:
                disintegratingTime += Time.deltaTime;
                // After 0.4 seconds the cell is cleared and the object is destroyed.
                if (disintegratingTime > DISINTEGRATION_TIME)
                {
                    /* Get rid of us, we're not drawable, we're stored in the
                       rock snood */
                    snoodBoard.setSnood(null, col, row);
                    Destroy();
                }
                break;
            case SnoodStateEnum.SNOOD_STATE_SPREADING:
                // Spreading time builds up in seconds, like disintegratingTime, so the slide lasts
                // SPREADING_TIME of 0.2 seconds.
                spreadingTime += Time.deltaTime;

                if (spreadingTime > SPREADING_TIME)
                {
                    /* This is it! */
                    /* Delete whatever was in the square we spread to */
                    Snood whatsThere = snoodBoard.getSnood(col, row);

                    if (whatsThere != null)
                    {
                        whatsThere.Destroy();
                    }

                    snoodBoard.setSnood(this, col, row);
                    state = SnoodStateEnum.SNOOD_STATE_IN_BOARD;
                    // The + 1 offset means a spreadingID of -1 uses slot 0.
                    snoodBoard.spreadingSnoods[spreadingID + 1] = null;
                }
                break;
        }

        // Don't set the mood in the state machine, since we could be
        // in the middle of processing the board.
        if (wakeUpNextFrame)
        {
            // Only an asleep snood wakes, and it wakes angry; in any other mood the request is
            // just cleared.
            if (mood == SnoodMoodEnum.SNOOD_MOOD_ASLEEP)
            {
                mood = SnoodMoodEnum.SNOOD_MOOD_ANGRY;
            }
            wakeUpNextFrame = false;
        }
    }

    private bool smoothingTest(float xIn, float yIn, float angleIn)
    {
        // Are coords precisely on pixels?	
        int ix = (int)xIn;
        int iy = (int)yIn;
        // The int cast truncates, so an xIn of 3.5 becomes 3 and the test is true; the test is
        // also true whenever there is any rotation.
        return (ix != xIn || iy != yIn || angleIn != 0.0f);
    }

    public float interpolate(float start, float end, float interp)
    {
        // Not clamped, so an interp outside 0 to 1 extrapolates beyond start or end.
        return start + (end - start) * interp;
    }

    public void draw()
    {
        float shakeX = 0.0f;
        float shakeY = 0.0f;
        float explodeX = 0.0f;
        float scale = 1.0f;
        int frame = 0;

        if (type == SnoodTypeEnum.SNOOD_TYPE_ROCK && state == SnoodStateEnum.SNOOD_STATE_SHAKING
            && col == snoodBoard.rockSnoodCol && row == snoodBoard.rockSnoodRow)
        {
            // Only the rock at the board's stored rock cell shakes. Each draw takes two values
            // from moodRand.
            shakeX = gameManager.seededRandomNumber(gameplayManager.moodRand, 0.01f, SHAKE_MAGNITUDE);
            shakeY = gameManager.seededRandomNumber(gameplayManager.moodRand, 0.01f, SHAKE_MAGNITUDE);
        }

        if (type == SnoodTypeEnum.SNOOD_TYPE_ROCK && state == SnoodStateEnum.SNOOD_STATE_DISINTEGRATING)
        {
            scale = 2.0f;
        }

        if (state == SnoodStateEnum.SNOOD_STATE_SPREADING)
        {
            // Slides from spreadingID widths away to zero offset: with an ID of 1, halfway through
            // (0.1 s) the offset is -W + W * 0.5 = -W / 2.
            explodeX = spreadingID * -GameConstants.SNOOD_WIDTH + spreadingID * (GameConstants.SNOOD_WIDTH * spreadingTime / SPREADING_TIME);
        }

        if (state == SnoodStateEnum.SNOOD_STATE_EXPLODING)
        {
            // At an explosionTimer of 0.25 seconds the scale is 0.5.
            scale = 1.0f - (snoodBoard.explosionTimer / 0.5f);
        }



        /* Animate while in the deck.  Ugly special case.
            Select between animation frames based on deck state. */
        if (state == SnoodStateEnum.SNOOD_STATE_ON_DECK && !isMagic())
        {
            // When the counter is 0 the snood snaps to the deck position and shows the ready
            // frame, 13.
            if (gameplayManager.gun.deckToGunFrameCounter == 0)
            {
                /* All the way, a ready snood */
                xPos = gameplayManager.gun.SNOOD_ON_DECK_X_POSITION;
                yPos = gameplayManager.gun.SNOOD_ON_DECK_Y_POSITION;
                frame = onDeckFrames[3];
            }
            else
            {
                /* Parameter is 0..1 where 0 is "next to fire", and 1 is "on deck" */
                float frameTime = (float)gameplayManager.gun.deckToGunFrameCounter / (float)gameplayManager.gun.DECK_TO_GUN_FRAMES;
                // Mathf.Lerp clamps, so the index stays in 0 to 3; a frameTime of 0.5 gives 1.5,
                // truncated to 1, which selects frame 12.
                frame = (int)Mathf.Lerp(3.0f, 0.0f, frameTime);
                frame = onDeckFrames[frame];

                /* Interpolate positions */
                xPos = interpolate(Gun.SNOOD_NEXT_TO_FIRE_X_POSITION, gameplayManager.gun.SNOOD_ON_DECK_X_POSITION, frameTime);
                yPos = interpolate(Gun.SNOOD_NEXT_TO_FIRE_Y_POSITION, gameplayManager.gun.SNOOD_ON_DECK_Y_POSITION, frameTime);

            }
        }

        if (state == SnoodStateEnum.SNOOD_STATE_IN_BOARD
            || state == SnoodStateEnum.SNOOD_STATE_BEING_LOBBED || state == SnoodStateEnum.SNOOD_STATE_ON_MINIBOARD)
        {

            // moodFrames is indexed by the mood's integer value.
            frame = moodFrames[(int)mood];

            if (blinking)
            {
                // The blink face is the frame right after each mood's frame.
                frame++;
            }

        }

        if (isMagic())
        {
            // Magic snoods replace any mood or deck frame with frame 0.
            frame = 0;

            if (type == SnoodTypeEnum.SNOOD_TYPE_ROCK && state == SnoodStateEnum.SNOOD_STATE_DISINTEGRATING)
            {
                // A rock 0.25 seconds into disintegrating gets 4 * 0.625 = 2.5, truncated to frame
                // 2; the cap keeps frame 3 once the time passes 0.4 seconds.
                frame = (int)(TOTAL_DISINTEGRATION_FRAMES * (disintegratingTime / DISINTEGRATION_TIME));
                if (frame > 3)
                {
                    frame = 3;
                }
            }
        }

		
		if (state == SnoodStateEnum.SNOOD_STATE_ON_MINIBOARD || state == SnoodStateEnum.SNOOD_STATE_BEING_LOBBED)
		{
		    // This multiplies, so it keeps whatever scale was computed earlier.
		    scale *= lobScale;
		}
		else if (state == SnoodStateEnum.SNOOD_STATE_ON_DECK)
		{
			scale = ON_DECK_SCALE;
		}
		else if (state == SnoodStateEnum.SNOOD_STATE_IN_GUN)
		{
			scale = NEXT_TO_FIRE_SCALE;
		}

        // Update the transform
        transform.localScale = Vector3.one * scale;
        transform.rotation = Quaternion.identity;
        // Resetting the rotation first makes the angle absolute rather than adding to the last
        // frame's rotation.
        transform.Rotate(0.0f, 0.0f, rotAngle/2.0f);
        // Keeping z preserves the depth change that setState makes for falling snoods.
        transform.position = new Vector3(xPos + shakeX + explodeX, yPos + shakeY, transform.position.z);

        if (state != SnoodStateEnum.SNOOD_STATE_EXPLODING)
        {
            // The sprite row is the type's integer value minus one.
            sprite.SetFrame((int)type - 1, frame);
        }
        else
        {
            // Mathf.Lerp clamps and the cast truncates, so frames 0 to 3 play before 0.5 seconds
            // and frame 4 appears only from 0.5 seconds on.
            int colorFrame = (int)Mathf.Lerp(0, 4.0f, snoodBoard.explosionTimer / 0.5f);
            sprite.SetFrame(11, colorFrame);
        }
    }

    /* Snoods are set to a new random mood whenever they land somewhere. */
    public void setRandomNewMood()
    {
		if (moodLocked == false)
		{
			// Draws again until the new mood differs from the current one, so an unlocked snood
			// always changes mood when it lands.
			SnoodMoodEnum newMood = (SnoodMoodEnum)gameManager.seededRandomInt(gameplayManager.moodRand, 0, 5);
			
	        while (newMood == mood)
	        {
	            newMood = (SnoodMoodEnum)gameManager.seededRandomInt(gameplayManager.moodRand, 0, 5);
	        }
	
	        mood = newMood;
		}
    }

    /* A state machine for the snood. Each stage has an initial function call. */
    public void setState(SnoodStateEnum stateIn)
    {
        // Setting the current state again does nothing, so entry actions never repeat.
        if (stateIn != state)
        {
            state = stateIn;

            switch (state)
            {
                case SnoodStateEnum.SNOOD_STATE_FALLING:
                    yVel = SNOOD_FALL_VELOCITY;
                    yAcc = SNOOD_FALL_ACCELERATION;
                    // Moves the transform one unit along its local z axis.
                    transform.Translate(0, 0, 1);
                    rotVel = gameManager.seededRandomNumber(gameplayManager.moodRand, 0.0f, 0.0f);

                    // Right is -
                    if (gameplayManager.moodRand.nextFloat() < 0.5)
                    {
                        rotVel = -rotVel;
                    }
                    break;
                case SnoodStateEnum.SNOOD_STATE_IN_BOARD:
                    // Stops all motion but keeps the current position.
                    xVel = 0.0f;
                    yVel = 0.0f;
                    xAcc = 0.0f;
                    yAcc = 0.0f;
                    break;
                case SnoodStateEnum.SNOOD_STATE_EXPLODING:
                    // With the 60x time step and draw's halving, this turns the snood 900 degrees
                    // per second.
                    rotVel = 30.0f;

                    // Increment Statistic for "Snoods Teleported"
                    if (type != SnoodTypeEnum.SNOOD_TYPE_NUMBSKULL)
                        gameManager.gameStats.snoodsTeleported++;

                    break;
                case SnoodStateEnum.SNOOD_STATE_DISINTEGRATING:
                    // Resets the timer that UpdateSnood and draw use to pace disintegration.
                    disintegratingTime = 0.0f;
                    break;
            }
        }
    }

    public bool isMagic()
    {
        return (type == SnoodTypeEnum.SNOOD_TYPE_ROCK ||
            type == SnoodTypeEnum.SNOOD_TYPE_JOKER ||
            type == SnoodTypeEnum.SNOOD_TYPE_WILDCARD);
    }

    public bool getSleeping()
    {
        return (mood == SnoodMoodEnum.SNOOD_MOOD_ASLEEP);
    }

    public void setSleeping()
    {
        mood = SnoodMoodEnum.SNOOD_MOOD_ASLEEP;
    }

    public void setVelocity(float xVelIn, float yVelIn)
    {
        xVel = xVelIn;
        yVel = yVelIn;
    }
    public bool rowIsOffset(int rowIn)
    {
        // In C# a negative odd row gives -1 here, so such a row counts as not offset.
        return ((rowIn % 2) == 1);
    }

    public bool isNeighbor(Snood snood)
    {
        bool isN = true;
        int r = snood.row;
        int c = snood.col;

        // Checks adjacency on a grid whose odd rows are shifted.
        if (this == snood)
        {
            isN = false;
        }
        else if (Mathf.Abs(r - row) > 1)
        {
            isN = false;
        }
        else if (Mathf.Abs(c - col) > 1)
        {
            isN = false;
        }
        else if (row != r && col != c)
        {
            // A diagonal neighbor must lie toward the shift. For this snood at row 1, col 3, a
            // snood at row 0, col 4 counts as a neighbor, but one at row 0, col 2 does not.
            if (rowIsOffset(row))
            {
                if (col != c - 1)
                {
                    isN = false;
                }
            }
            else
            {
                if (col != c + 1)
                {
                    isN = false;
                }
            }
        }

        // Same-row or same-column cells within one step count as neighbors, as does a different
        // snood stored at the same row and col.
        return isN;
    }
}
