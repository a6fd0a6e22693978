/*
 * Plays the effect shown when style points are scored: five growing stars, a points label and, for
 * large bonuses, ten fireworks around a spot that drifts from where the points were scored.
 * playStyleBonusAnimation starts the effect and picks the fanfare, direction and fireworks.
 * UpdateStyle advances the timer, moves the spot and hides everything when time runs out. draw
 * turns the timer into sprite frames. The sprites are looked up by InitGameObjects and kept in
 * static fields shared by all instances.
 */
using UnityEngine;

public class StyleBonus {
	private const int NUM_STARS = 5;
	public const int STYLE_MULTIPLIER = 5;
	
	private GameManager gameManager;
	
	public bool styleAnimationPlaying;
	private bool previousStyleAnimationPlaying;
	
	private float styleX, styleY;
	private int stylePoints;
	private float styleTimer;
	
	private float styleVelocityX;
	private float styleVelocityY;
	
	private float TOTAL_STYLE_DURATION = 3.0f;
	private float STARS_DURATION = 1.25f;
	private int NUM_STARS_FRAMES = 8;
	private float STYLE_VELOCITY_MAGNITUDE_X = 0.36f;
	private float STYLE_VELOCITY_MAGNITUDE_Y = 0.36f;
	
	private int NUM_FIREWORKS = 10;
	private float FIREWORK_X_MIN = -2.25f;
	private float FIREWORK_X_MAX = 2.25f;
	private float FIREWORK_Y_MIN = 1.0f;
	private float FIREWORK_Y_MAX = 3.5f;
	private float FIREWORK_MIN_SCALE_PERCENT = 0.6f;
	private float FIREWORK_MAX_SCALE_PERCENT = 1.3f;
	private float FIREWORK_MIN_TIME_STEP;
	private float FIREWORK_MAX_TIME_STEP = 0.25f;
	private int NUM_FIREWORKS_FRAMES = 8;
	private float FIREWORK_DURATION = 1.0f;
	
	private bool fireworksActive;
	
	private static float[] fireworksDelays;
	
	private Vector3 temp;
	
	public StyleBonus(GameManager gameManagerIn){
		gameManager = gameManagerIn;
		styleAnimationPlaying = false;
		previousStyleAnimationPlaying = false;
		
		fireworksActive = false;
		
 		InitGameObjects();
	}
	
	private static PackedSprite[] stars;
	private static PackedSprite bonusPoints;
	private static GameObject starsContainer;
	
	private static PackedSprite[] fireworkSprites = null;
	
	/// <summary>
	/// Needs scene objects named "firework 1" to "firework 10" and a "style" object holding "stars
	/// container" (with "stars 1" to "stars 5") and "bonus points". If one is not found, the
	/// GetComponent call throws. All of them start hidden.
	/// </summary>
	public void InitGameObjects(){
		fireworkSprites = new PackedSprite[this.NUM_FIREWORKS];
		for (int i=0; i<this.NUM_FIREWORKS; i++){
			fireworkSprites[i] = GameObject.Find("firework " + (i+1)).GetComponent<PackedSprite>();
			fireworkSprites[i].gameObject.active = false;
		}
		
		stars = new PackedSprite[5];
		starsContainer = GameObject.Find("style").transform.Find("stars container").gameObject;
		for (int i=0; i<5; i++){
			stars[i] = starsContainer.transform.Find("stars " + (i+1)).GetComponent<PackedSprite>();
			stars[i].gameObject.active = false;
		}
		
		fireworksDelays = new float[this.NUM_FIREWORKS];
		bonusPoints = GameObject.Find("style").transform.Find("bonus points").GetComponent<PackedSprite>();
		bonusPoints.gameObject.active = false;
	}
 	
	public void resize(Rect playFieldRect){
		float boardScale = playFieldRect.width / 320.0f;
	}
	
	private void initFireworks(){
		float time = 0;
		for (int i=0; i<NUM_FIREWORKS; i++){
			float scale = gameManager.randomNumber(FIREWORK_MIN_SCALE_PERCENT, FIREWORK_MAX_SCALE_PERCENT);
			
			float x = gameManager.randomNumber(FIREWORK_X_MIN, FIREWORK_X_MAX);
			// Mirrors the offset when styleX + x would pass 3.2, and otherwise on a coin flip when
			// styleX exceeds x. For example, styleX 2.5 with x 1.0 lands at 1.5, not 3.5.
			if ((Random.value < 0.5f && styleX - x > 0) || styleX + x > 3.2f){
				x = -x;
			}
			
			float y = gameManager.randomNumber(FIREWORK_Y_MIN, FIREWORK_Y_MAX);
			if (Random.value < 0.5f){
				y = -y;
			}
			
			float posX = styleX + x;
			float posY = styleY + y;
			
			// Start delays are a running sum, so the fireworks go off one after another and the
			// last entry is treated as the latest start.
			time += gameManager.randomNumber(FIREWORK_MIN_TIME_STEP, FIREWORK_MAX_TIME_STEP);
			
			float red = 0f, green = 0f, blue = 0f;
			while (red + green + blue < 0.6f){
				red = gameManager.randomInt(0, 5) / 5.0f;
				green = gameManager.randomInt(0, 5) / 5.0f;
				blue = gameManager.randomInt(0, 5) / 5.0f;		
			}
			
			float del = time;
			
			fireworkSprites[i].transform.position = new Vector3(posX, posY, fireworkSprites[i].transform.position.z);
			fireworkSprites[i].transform.localScale = new Vector3(scale, scale, scale);
			
			fireworksDelays[i] = del;
		}
	}
	
	
	public void playStyleBonusAnimation(int points, float xIn, float yIn){
		styleAnimationPlaying = true;
		styleTimer = 0.0f;
		
		styleX = xIn;
		styleY = yIn;
		
		stylePoints = points;
		
		// Chooses the fanfare clip by size: up to 50 points plays clip 0, up to 100 clip 1, up to
		// 150 clip 2, and more clip 3. For example, 120 points picks clip 2.
		int clip;
		if (stylePoints <= 50){
			clip = 0;
		} else if (stylePoints <= 100){
			clip = 1;
		} else if (stylePoints <= 150){
			clip = 2;
		} else {
			clip = 3;
		}
		
		AudioManager.PlayAudioClip(AudioManager.ins.fanfare02, clip);
	
		// Drifts away from the right side: starting right of 1.6 it moves left, otherwise right,
		// and on every start y increases at 0.36 per second.
		if (styleX > 1.6f){
			styleVelocityX = -STYLE_VELOCITY_MAGNITUDE_X;
		} else {
			styleVelocityX = STYLE_VELOCITY_MAGNITUDE_X;
		}
		
		styleVelocityY = STYLE_VELOCITY_MAGNITUDE_Y;
		
		fireworksActive = false;
		// Fireworks appear only above 175 points and never in TimeAttack. The flag is reset first
		// so that a smaller bonus does not reuse the previous bonus's delays.
		if (stylePoints > 175 && gameManager.options.mode != GameModeEnum.TimeAttack){
			fireworksActive = true;
			initFireworks();
		}
		
		if (gameManager.options.mode != GameModeEnum.Story){
			bonusPoints.gameObject.active = true;
			bonusPoints.SetFrame(0, getStyleFrame());
			
			bonusPoints.transform.position = new Vector3(styleX, styleY, bonusPoints.transform.position.z);
		}
		
		starsContainer.transform.position = new Vector3(styleX, styleY, starsContainer.transform.position.z);
		starsContainer.gameObject.SetActiveRecursively(true);
	}
	
	public void UpdateStyle(float deltaTime){
		
		float maxDelay = 0f;
		
		if (styleAnimationPlaying){
			styleTimer+= deltaTime;
			
			if (fireworksActive){
				maxDelay = fireworksDelays[fireworksDelays.Length-1];
			}
			// Ends after the later of two times: the stars' 1.25 s, or the last firework's delay
			// plus its 1.0 s. The spot moves only during the first 1.25 s, covering 0.45 units on
			// each axis.
			if (styleTimer > Mathf.Max(maxDelay + FIREWORK_DURATION, STARS_DURATION)){
				styleAnimationPlaying = false;
			} else if (styleTimer < STARS_DURATION){
				styleX += styleVelocityX * (deltaTime / 1.0f);
				styleY += styleVelocityY * (deltaTime / 1.0f);
			}
			
			
			// Hides every sprite on the frame the animation ends, after which draw stops updating
			// them.
			if (!styleAnimationPlaying){
				starsContainer.gameObject.SetActiveRecursively(false);
				bonusPoints.gameObject.active = false;
				for (int i=0; i<NUM_FIREWORKS; i++){
					fireworkSprites[i].gameObject.active = false;
				}
			}
		}
	}
	
	private int getStyleFrame(){
		// Picks the label frame from the points, capped at 7: 100 points gives (20 - 5) / 5 = 3,
		// and 300 points gives 11, which is capped to 7.
		int frame = Mathf.Min((stylePoints / 5 - 5) / 5, 7);

		return frame;
	}
	
	public void draw(){
		float x = styleX;
		float y = styleY;
		
		if (styleAnimationPlaying){
			int i;
			for (i=0; i<5; i++){
				// Star frames grow with time up to frame 7. At 0.5 s, 8 * 0.4 = 3.2 gives frame 3,
				// and stars 2 to 5 show frame 2 because of the lag below.
				int frame = (int)Mathf.Min(NUM_STARS_FRAMES * (styleTimer / STARS_DURATION), NUM_STARS_FRAMES-1);
				
				//get us lagging a bit, so we're not watching us grow
				if (i > 0){
					frame = Mathf.Max(0, frame-1);
				}
				
				// Calls SetFrame only when the shown frame differs.
				if (stars[i].GetCurAnim() == null || stars[i].GetCurAnim().GetCurPosition() != frame){
					stars[i].SetFrame(0, frame);
				}
			}
			temp.x = styleX;
			temp.y = styleY;
			temp.z = starsContainer.transform.position.z;
			starsContainer.transform.position = temp;
			
			temp.z = bonusPoints.transform.position.z;
			bonusPoints.transform.position = temp;
			
			if (fireworksActive){
				for (i=0; i<NUM_FIREWORKS; i++){
					PackedSprite firework = fireworkSprites[i];
					
					float del = fireworksDelays[i];
					
					// Each firework is visible only from its delay until one second later;
					// switching it on also plays the firework sound once.
					if (styleTimer > del && styleTimer < del + FIREWORK_DURATION){
						if (!firework.gameObject.active){
							firework.gameObject.active = true;
							AudioManager.ins.fireworks1.Play();
						}
						int frame = (int)Mathf.Min(NUM_FIREWORKS_FRAMES * ((styleTimer - del) / FIREWORK_DURATION), NUM_FIREWORKS_FRAMES-1);
						firework.SetFrame(0, frame);
					} else if (styleTimer > del + FIREWORK_DURATION){
						firework.gameObject.active = false;
					}
				}
			}
		}
	}
}
