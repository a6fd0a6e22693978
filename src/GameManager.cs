/*
 * Runs one Unity game scene. On start it builds the gun and background from the chosen snood set,
 * sets the board geometry statics, and creates the shared Options, GameStats, Puzzle, Story and
 * StyleBonus objects. It then either plays a story cinematic or starts a round through
 * StartNewGame, Nag, OnNagGone and RunGame, which creates and seeds the GameplayManager. Each
 * frame, Update runs a small state machine over Play, Pause, GameOver and Nag, returns early while
 * tutorials, movies or countdowns hold the input, and then calls draw to refresh the score labels.
 * Pausing writes the round to PlayerPrefs through SaveBoard under a validity flag, and LoadBoard
 * reads the same keys back when GameSetup.resume is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*******************************************
 *  Desc (short): Main class. Initialization of game logic.
 *  Desc: Main class instantiates other classes.
/********************************************/
public class GameManager : MonoBehaviour
{
    //strings for info header/footer
    private static readonly string STR_MODE_PREFIX = "Type: ";
    /// <summary>
    /// Each label string already carries its prefix, so setBorderText assigns one whole string
    /// rather than joining a prefix and a value.
    /// </summary>
    private static readonly string STR_MODE_CLASSIC = "Type: Classic";
    private static readonly string STR_MODE_PUZZLE = "Type: Puzzle";
    private static readonly string STR_MODE_TIME_ATTACK = "Type: Attack";
    private static readonly string STR_MODE_STORY = "Type: Story";
    private static readonly string STR_DIFF_PREFIX = "Difficulty: ";
    private static readonly string STR_DIFF_CHILD = "Difficulty: Child";
    private static readonly string STR_DIFF_EASY = "Difficulty: Easy";
    private static readonly string STR_DIFF_MEDIUM = "Difficulty: Medium";
    private static readonly string STR_DIFF_HARD = "Difficulty: Hard";
    private static readonly string STR_DIFF_EVIL = "Difficulty: Evil";

    /// <summary>
    /// PlayerPrefs key of the flag that marks the stored board as resumable; SaveBoard sets it
    /// true, InvalidateSaveGame sets it false and HasValidSave reads it.
    /// </summary>
    public const string KEY_VALID_SAVE_GAME = "saveGameValid";

    /// <summary>
    /// The live instance, stored in Awake, through which the static InstanciateSnood reaches
    /// snoodPrefab and snoodsContainer.
    /// </summary>
    protected static GameManager i;

    /// <summary>
    /// Scene objects looked up by name in init and shared statically; vise is switched on and off
    /// along with the other play elements.
    /// </summary>
    public static GameObject vise;
    public static GameObject energy;
    public static GameObject cannon;
    
    public GameObject snoodPrefab;
    /// <summary>
    /// Parent of every snood made by InstanciateSnood, so one SetActiveRecursively call hides or
    /// shows all snoods at once.
    /// </summary>
    protected GameObject snoodsContainer;
   
    ///////////////////////////////////////////

    private enum GameState { Play, GameOver, Pause, Nag };

    //variables that can contain
    private float lastTime;

    /// <summary>
    /// Built in RunGame for single play as a one-element array; draw, SaveBoard and LoadBoard use
    /// element 0, while Update walks the whole array.
    /// </summary>
    public GameplayManager[]    gameplayManagerArray;
    public StarField            starField;
    public Rect                 playerRect = new Rect(0,0,645,500);
    public int                  numPlayers = 1;
    public GameStats            gameStats;
    public Options              options;
    public Puzzle               puzzle;
    public Story                story;
    public SeededRand           puzzleRand;

    public float                animationTimer;
    public float                animationInterval;
    public float                timeBetweenUpdates;
    public float                currentElapsedTime;
    public int                  numGamesWithoutRestarting;
    public bool                 demoMode;
    public bool                 playingAttractMovie;
    public bool                 playingStoryMovie;
    public bool                 playPuzzleMovie;
    /// <summary>
    /// Taken from gameStats.score at the start of each RunGame, before any saved stats are loaded.
    /// </summary>
    public int                  scoreAtBeginningOfThisRound; //for multiplayer
    public bool                 justFinishedFailingTimeAttackOrClassic;

    public bool                 sentEndOfGameMessage;
    public bool                 receivedEndOfGameMessage;
    public bool                 continuingFromSavedGame;

    public StyleBonus           styleBonus;

	private UIEZPanel			infoBarBottom;
	private UIEZPanel			infoBarTop;
	private GameObject          gun;

    public bool                 mouseClick;
    public Controls             controls;
    private SpriteText          labelMode;
    private SpriteText          labelDifficulty;
    private SpriteText          labelScore;
    private SpriteText          labelSnoodUsed;

    /// <summary>
    /// When true, Update returns before reading input or advancing play; the pause tip in RunGame
    /// and the time-attack countdown set it, and UnblockInput clears it.
    /// </summary>
    public bool blockUpdateAndInput;
    private bool countDownShown;
    private GameState state;
    /// <summary>
    /// Last values written to the score and used labels, so draw only rebuilds a label string when
    /// its value changes.
    /// </summary>
    private int previousScore;
    private int previousSnoodUsed;

    /// <summary>
    /// waitingForMovie holds Update off while a cinematic plays; storyMovieDone is the flag
    /// WaitOnMovie polls, and OnMovieCompleted sets it.
    /// </summary>
    private bool waitingForMovie;
    private bool storyMovieDone;

    /// <summary>
    /// Unity runs Awake before any Start, so i is set before anything can call InstanciateSnood;
    /// the container is created here only if none was assigned.
    /// </summary>
    private void Awake()
    {
        i = this;

        if(snoodsContainer == null)
        {
            snoodsContainer = new GameObject("snoods container");
        }
    }

    /// <summary>
    /// The order matters: LoadGraphics instantiates the gun and background,
    /// SetupScreenSizeStaticVars then finds "gun base", and init then finds "gun" and creates the
    /// options whose mode is checked next.
    /// </summary>
    public void Start()
    {
        LoadGraphics();
        SetupScreenSizeStaticVars();
        init();

        if(options.mode == GameModeEnum.Story && !GameSetup.resume)
        {
            // Phase starts at -1 because PlayStoryMovie increments it before use, so the first
            // cinematic gets index 0.
            story.phase = -1;
            PlayStoryMovie();
        }
        else
        {
            StartNewGame();
        }
    }

    /// <summary>
    /// Callback for the pause tip panel shown in RunGame; it restores the play elements and lets
    /// Update run again.
    /// </summary>
    public void UnblockInput()
    {
        ShowGamePlayElements();
        blockUpdateAndInput = false;
    }

    /// <summary>
    /// Resets per-session state and creates fresh Options, GameStats, Puzzle, Story and StyleBonus
    /// objects, each given this manager, so calling it again discards the earlier stats and
    /// settings.
    /// </summary>
    public void init()
    {
        state = GameState.Play;
        controls = PlayerData.controlScheme;
        // -1 makes the first draw write both labels, as long as the score and snood count are not
        // -1 themselves.
        previousScore = -1;
        previousSnoodUsed = -1;

        timeBetweenUpdates = 0;
        currentElapsedTime = 0;
        options = new Options(this);
        gameStats = new GameStats(this);
        puzzle = new Puzzle(this);
        story = new Story(this);
        styleBonus = new StyleBonus(this);

        playingAttractMovie = false;
        playPuzzleMovie = false;
        playingStoryMovie = false;
        justFinishedFailingTimeAttackOrClassic = false;
        animationInterval = 16.0f;
        numGamesWithoutRestarting = 0;

        resize();

		// Each named object must exist in the loaded scene, because calling GetComponent on a null
		// result from GameObject.Find throws a NullReferenceException.
		infoBarBottom = GameObject.Find("bottom info bar").GetComponent<UIEZPanel>();
		infoBarTop = GameObject.Find("top info bar").GetComponent<UIEZPanel>();

		labelMode = GameObject.Find("label game mode").GetComponent<SpriteText>();
		labelDifficulty = GameObject.Find("label difficulty").GetComponent<SpriteText>();
		labelScore = GameObject.Find("label score").GetComponent<SpriteText>();
		labelSnoodUsed = GameObject.Find("label snood used").GetComponent<SpriteText>();
		cannon = GameObject.Find("cannon");
		energy = GameObject.Find("energy");
		vise = GameObject.Find("vise");
		// Finds by name the gun that LoadGraphics instantiated and renamed; Hide and
		// ShowGamePlayElements use this field.
		gun = GameObject.Find("gun");
	}

	/// <summary>
	/// Started by RunGame: the bottom info bar comes in with the top bar and is dismissed after
	/// five seconds, while the top bar stays.
	/// </summary>
	private IEnumerator HideInfoBarLater()
	{
		yield return new WaitForSeconds(5.0f);
		infoBarBottom.Dismiss();
    }

    /// <summary>
    /// Instantiates the gun and background prefabs for GameSetup.snoodSet and renames them so later
    /// GameObject.Find calls can locate them; the local gun here is the new instance, not the
    /// field.
    /// </summary>
    private void LoadGraphics()
    {        
        //load in the gun and background
		GameObject gunPrefab = SnoodSetManager.GetGunPrefab(GameSetup.snoodSet);
        GameObject gun = GameObject.Instantiate(gunPrefab) as GameObject;
        gun.name = "gun";

        GameObject bgPrefab = SnoodSetManager.GetBackgroundPrefab(GameSetup.snoodSet);
        GameObject bg = GameObject.Instantiate(bgPrefab) as GameObject;
        bg.name = "background";

        // hide the fog
        foreach(Transform child in bg.transform)
        {
            // Only direct children of the background are checked, and each one whose name starts
            // with fog is deactivated.
            if(child.gameObject.name.StartsWith("fog"))
            {
                child.gameObject.active = false;
            }
        }
    }

    /**
    * Desc:
    *      Puzzle rand belongs to this class so that the gameplay's managers can all have access to it since thats where the enemy uses
    *      its seed to produce semi-controlled rand output
    */
    public void setPuzzleRand(uint seed)
    {
        // The seed that reaches puzzleRand comes from MenuComm.seed when MenuComm.used is set,
        // otherwise from the clock.
        if (MenuComm.used)
        {
            seed =  MenuComm.seed;
        }
        else
        {
            // Ticks times 10000 is long arithmetic that wraps on overflow in an unchecked context,
            // and the cast to uint keeps only its low 32 bits.
            seed = (uint)(System.DateTime.Now.Ticks * 10000);
        }
        puzzleRand.SetSeed(seed);
    }

    /// <summary>
    /// Counts one game played, hides the loading animation and goes through Nag, which leads to
    /// RunGame.
    /// </summary>
    public void StartNewGame()
    {
        PlayerData.GetStat(StatType.GAMES_PLAYED).increase(1);
        LoadingAnimation.Hide();

        Nag();
    }

    /// <summary>
    /// Starts a round: resets the countdown and movie flags, shows the play elements and info bars,
    /// seeds and creates the player, writes the border labels and then shows any first-time
    /// tutorial.
    /// </summary>
    public void RunGame()
    {
        waitingForMovie = false;
        countDownShown = false;
        vise.active = true;

		infoBarBottom.BringIn();
		gun.SetActiveRecursively(true);
		snoodsContainer.SetActiveRecursively(true);
		infoBarTop.BringIn();
        StartCoroutine(HideInfoBarLater());
        GameCompleteManager.Dismiss();

        state = GameState.Play;
        
        // MenuComm.seed is used when MenuComm.used is set; otherwise the same clock formula as in
        // setPuzzleRand is used.
        uint seed;
        if (MenuComm.used)
        {
            seed = MenuComm.seed;
        }
        else
        {
            seed = (uint)(System.DateTime.Now.Ticks * 10000);
        }
        scoreAtBeginningOfThisRound = gameStats.score;
        sentEndOfGameMessage = false;
        receivedEndOfGameMessage = false;


        if (options.gameType == GameTypeEnum.GAME_TYPE_MULTIPLAYER)
        {
            //nothing
        }
        else
        {
            numPlayers = 1;            
            // Each call of RunGame replaces any manager left from an earlier round with a new one.
            gameplayManagerArray = new GameplayManager[1];
            gameplayManagerArray[0] = new GameplayManager(this, 0, playerRect, styleBonus);
            GameplayManager currentPlayer = gameplayManagerArray[0];

            // The resume flag and the save's validity flag are cleared before loading, so the same
            // save is not offered again unless SaveBoard runs later, on pause or on quit.
            // LoadBoard writes into gameplayManagerArray[0], so it follows that element's
            // creation, and it runs before init(seed).
            if (GameSetup.resume)
            {
                GameSetup.resume = false;
                InvalidateSaveGame();
                LoadBoard();
            }
            else
            {
                continuingFromSavedGame = false;
            }
            
            currentPlayer.init(seed);

            setBorderText();
        }

        // Records real time since startup at the start of the round.
        lastTime = Time.realtimeSinceStartup;

        // first time tutorials
        if(!PlayerData.firstTimeInstructionShown)
        {
            // Update returns early on any frame in which an object named Instruction Manager
            // exists.
            Application.LoadLevelAdditiveAsync("Instructions-Addin");
        }
        else if(!PlayerData.firstTimeHowToPauseShown)
        {
            // Input is blocked and play hidden until the panel calls UnblockInput, and the flag is
            // set so this tip appears only once.
            blockUpdateAndInput = true;
            HideGamePlayElements();
            JakePanel.Show("Tip: Use the BACK button to pause the game", UnblockInput);
            PlayerData.firstTimeHowToPauseShown = true;
        }
    }

    /// <summary>
    /// showNag ends false, so control goes straight to OnNagGone. In the nag branch, state Nag
    /// makes Update return early and draw skip until the nag scene calls OnNagGone.
    /// </summary>
    private void Nag()
    {
        bool showNag = true;
        showNag = false;

        if(showNag)
        {
            state = GameState.Nag;
            HideGamePlayElements();
            GameCompleteManager.Dismiss();
            NagManager_Addin.onNagGone = OnNagGone;
            NagManager_Addin.source = NagManager_Addin.Source.StartGame;
            Application.LoadLevelAdditive("Nag-Addin");
        }
        else
        {
            OnNagGone();
        }
    }

    /// <summary>
    /// Shows the play elements, then RunGame brings in the info bars and starts the round.
    /// </summary>
    private void OnNagGone()
    {
        ShowGamePlayElements();
        RunGame();
    }

    /// <summary>
    /// Replaces MenuComm.seed with the first value drawn from a SeededRand seeded with it, so the
    /// next game started from the menus gets a seed derived from the current one.
    /// </summary>
    public void stopGame()
    {
        SeededRand snoodRand = new SeededRand();
        snoodRand.SetSeed(MenuComm.seed);
        MenuComm.seed = snoodRand.nextInt();
    }

    /// <summary>
    /// Any mode or difficulty outside these cases leaves its label text as it was.
    /// </summary>
    public void setBorderText()
    {
        switch (options.mode)
        {
            case GameModeEnum.Classic:
                labelMode.Text = STR_MODE_CLASSIC;
                break;
            case GameModeEnum.Puzzle:
                labelMode.Text = STR_MODE_PUZZLE;
                break;
            case GameModeEnum.TimeAttack:
                labelMode.Text = STR_MODE_TIME_ATTACK;
                break;
            case GameModeEnum.Story:
                labelMode.Text = STR_MODE_STORY;
                break;
        }
        switch (options.getInGameDifficulty())
        {
            case DifficultyEnum.Child:
                labelDifficulty.Text = STR_DIFF_CHILD;
                break;
            case DifficultyEnum.Easy:
                labelDifficulty.Text = STR_DIFF_EASY;
                break;
            case DifficultyEnum.Medium:
                labelDifficulty.Text = STR_DIFF_MEDIUM;
                break;
            case DifficultyEnum.Hard:
                labelDifficulty.Text = STR_DIFF_HARD;
                break;
            case DifficultyEnum.Evil:
                labelDifficulty.Text = STR_DIFF_EVIL;
                break;
        }
    }

    public float randomNumber(float min, float max)
    {
        // [min, max] INCLUSIVE min AND max
        return Random.Range(min, max);
    }

    /// <summary>
    /// Unity's integer Random.Range excludes max, so randomInt(1, 7) returns 1 to 6, and equal
    /// bounds return min.
    /// </summary>
    public  int randomInt(int min, int max)
    {
        return Random.Range(min, max);
    }

    public float seededRandomNumber(SeededRand seededRand, float min, float max)
    {
        float result;

        // [min, max) EXCLUSIVE max
        result = seededRand.nextDoubleRange(min, max);

        return result;
    }

    public int seededRandomInt(SeededRand seededRand, int min, int max)
    {
        int result;

        result = seededRand.nextIntRange(min, max);

        return result;
    }

    //called from creature when its first initialized, produces random numbers
    public SnoodTypeEnum getRandomSnoodType(SeededRand seededRand)
    {
        return (SnoodTypeEnum)(seededRandomInt(seededRand, 1, 7)); // Upper bounfund is NOT inclusive, so 7 calls back snood types 1-6 out of a total of 7
    }

    public SnoodMoodEnum getRandomStartingMood(SeededRand seededRand)
    {
        return (SnoodMoodEnum)(seededRandomInt(seededRand, 0,5));
    }

    /// <summary>
    /// Splits one nextFloat draw into three bands: below 0.33 gives a wildcard, 0.33 to 0.66
    /// inclusive gives a rock, and above 0.66 keeps the default joker. For example, 0.5 gives a
    /// rock and 0.8 gives a joker.
    /// </summary>
    public SnoodTypeEnum getRandomMagicSnoodType(SeededRand seededRand)
    {
        float x = seededRand.nextFloat();
        SnoodTypeEnum ret = SnoodTypeEnum.SNOOD_TYPE_JOKER;
   
        if (x < .33)
        {
            ret = SnoodTypeEnum.SNOOD_TYPE_WILDCARD;
        }
        else if ( x <= .66)
        {
            ret = SnoodTypeEnum.SNOOD_TYPE_ROCK;
        }
        return ret;
    }

    /// <summary>
    /// Advances MenuComm.seed through stopGame before handing control back to the menus.
    /// </summary>
    private void returnToMenus()
    {
        stopGame();
        GameCompleteManager.ReturnToMenus();
    }

    public void resize()
    {
    }

    void Update()
    {
        // This runs every frame, so the elapsed time grows even when the checks below return
        // early.
        currentElapsedTime += Time.deltaTime;

        // instruction manager may load input being chaptered
        if(GameObject.Find("Instruction Manager") != null)
            return;

        // movie adds input to being chaptured
        if(waitingForMovie)
            return;

        // nag screen adds input to being chaptured
        if(state == GameState.Nag)
            return;

        // count down animation in time attack starts chaptured UI input memory, then calls
        // blockUpdateAndInput = false;
        if(!countDownShown && options.mode == GameModeEnum.TimeAttack)
        {
            CountDownAnimation.Show(this);
            countDownShown = true;
            blockUpdateAndInput = true;
        }

        if(blockUpdateAndInput)
            return;

        // mouse dfragging - redundant?
        if (Input.GetMouseButtonDown(0))
        {                   
            // mouseClick is true from the frame the left button goes down until the frame it comes
            // up.
            mouseClick = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {                   
            mouseClick = false;
        }

        // update gamplay
        if(state == GameState.Pause)
        {
            // PausePanel.action is polled each frame; choosing resume clears the save written when
            // pausing, so that save no longer counts as valid.
            if(PausePanel.action == PausePanel.Action.Resume)
            {
                PausePanel.TurnOff();
                ShowGamePlayElements();
                state = GameState.Play;
                InvalidateSaveGame();
            }
            else if(PausePanel.action == PausePanel.Action.Quit)
            {
                GameCompleteManager.OnQuitFromPauseMenu(this);
            }
            
            // Escape while paused quits, the same as choosing Quit.
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                GameCompleteManager.OnQuitFromPauseMenu(this);
            }
        }
        else if(state == GameState.Play)
        {
            // update game play
            bool gameOver = false;
            // The || short-circuits, so once a player reports game over, the later players'
            // UpdateGameplay is not called in that frame; the loop variable i here hides the
            // static field i.
            for (int i = 0; i < gameplayManagerArray.Length; ++i)
            {
                GameplayManager currentPlayer = gameplayManagerArray[i];
                gameOver = gameOver || currentPlayer.UpdateGameplay();
            }

            // A finished round is not resumable, so the save flag is cleared. Single play then
            // goes to OnGameEnded, while multiplayer does nothing here.
            if (gameOver && state == GameState.Play)
            {
                //take me to endgame
                state = GameState.GameOver;
                InvalidateSaveGame();

                if(options.gameType == GameTypeEnum.GAME_TYPE_MULTIPLAYER)
                {
                    //dont kick here
                }
                else
                {
                    OnGameEnded();
                }
            }
            else if(Input.GetKeyDown(KeyCode.Escape))
            {
                if(state == GameState.GameOver)
                {
                    GameCompleteManager.OnEscape();
                }
                else
                {
                    // Pausing hides play, shows the pause panel and saves the board, which also
                    // marks the save valid.
                    state = GameState.Pause;
                    HideGamePlayElements();
                    PausePanel.TurnOn();
                    SaveBoard();
                }
            }
        }
        else if(state == GameState.GameOver && Input.GetKeyDown(KeyCode.Escape))
        {
            GameCompleteManager.OnEscape();
        }

        // draw runs on every frame that passes the early returns, including paused and game-over
        // frames.
        draw();
    }

    /// <summary>
    /// For single play, draws player 0 and rewrites a label only when its value differs from the
    /// cached one. For example, a score going from 120 to 150 rewrites the text once as SCORE: 150
    /// and then leaves it alone until the score changes again.
    /// </summary>
    public void draw()
    {
        if(options.gameType == GameTypeEnum.GAME_TYPE_MULTIPLAYER)
        {
        }
        else if(state != GameState.Nag)
        {
            //for single player
            GameplayManager currentPlayer = gameplayManagerArray[0];
            currentPlayer.draw();

            if (previousScore != gameStats.score)
            {
                labelScore.Text = "SCORE: " + gameStats.score;
                previousScore = gameStats.score;
            }
            if (previousSnoodUsed != gameStats.snoodsUsed)
            {
                previousSnoodUsed = gameStats.snoodsUsed;
                labelSnoodUsed.Text = "USED: " + gameStats.snoodsUsed;
            }
        }
    }

    /// <summary>
    /// Relies on Awake having set i; each new snood is named snood and parented under the shared
    /// container.
    /// </summary>
    public static Snood InstanciateSnood()
    {
        GameObject prefab = i.snoodPrefab;
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        go.name = "snood";
        go.transform.parent = i.snoodsContainer.transform;
        return go.GetComponent<Snood>();
    }

    /// <summary>
    /// Adds the set's snood prefab as a child named sprite at the snood's origin and returns it.
    /// </summary>
    public static GameObject InstanciateSnoodAsset(Snood snood, SnoodSet aSet)
    {
        GameObject prefab = SnoodSetManager.GetSnoodPrefab(aSet);
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        go.name = "sprite";
        go.transform.parent = snood.transform;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    /// <summary>
    /// Board bounds run from -3 to 3, matching BOARD_PIXEL_WIDTH 6, and the half sizes are 0.31.
    /// The board height is 0.62 times 13, about 8.06, so the starting vise offset is the gun base's
    /// y plus 8.06; for example, 4.06 when the gun base sits at -4.
    /// </summary>
    public void SetupScreenSizeStaticVars()
    {
        // from the top left of the screen corner of the board if virtual back is the pixel width
        Snood.leftEdge = -3f;
        Snood.rightEdge = 3f;
        Snood.topEdge = 5.12f;
        Snood.bottomEdge = -5.12f;

        GameConstants.BOARD_PIXEL_WIDTH = 6f;
        GameConstants.SNOOD_WIDTH = .62f; // backed out math to measured value to stop a rounding/precision/epsilon based error
        GameConstants.SNOOD_WIDTH2 = GameConstants.SNOOD_WIDTH / 2.0f;
        GameConstants.SNOOD_HEIGHT = .62f;
        GameConstants.SNOOD_HEIGHT2 = GameConstants.SNOOD_HEIGHT / 2.0f;
        SnoodBoard.TOP_EDGE_OF_GUN = GameObject.Find("gun base").transform.position.y;
        GameConstants.BOARD_PIXEL_HEIGHT = GameConstants.SNOOD_HEIGHT * 13f;
        SnoodBoard.STARTING_VISE_OFFSET = SnoodBoard.TOP_EDGE_OF_GUN + GameConstants.BOARD_PIXEL_HEIGHT;
    }

    /// <summary>
    /// The next-to-fire position is static and shared by every gun, while the on-deck position is
    /// set on the given gun only.
    /// </summary>
    public void SetupGunPositions(Gun gun)
    {
        Gun.SNOOD_NEXT_TO_FIRE_X_POSITION = -0.03f; // made 0 to center(ish) snoods in the gun
        Gun.SNOOD_NEXT_TO_FIRE_Y_POSITION = -4.47f;
        gun.SNOOD_ON_DECK_X_POSITION = -2.5f; //the x adjustment is done in 'go' in gun.cs N
        gun.SNOOD_ON_DECK_Y_POSITION = -4.5f;
    }

    /// <summary>
    /// Hides the play elements before GameCompleteManager takes over the end-of-game flow.
    /// </summary>
    public void OnGameEnded()
    {
        HideGamePlayElements();
        GameCompleteManager.OnGameEnded(this);
    }

    public void GoToMainMenu()
    {
        Application.LoadLevelAsync("Top Level Menu");
    }

    public void TryAgain()
    {
    }

    public void Continue()
    {
    }

    /// <summary>
    /// Turns off the vise, the gun and all snoods and dismisses both info bars;
    /// ShowGamePlayElements reverses all of this except the bottom bar.
    /// </summary>
    public void HideGamePlayElements()
    {
		vise.active = false;
		infoBarBottom.Dismiss();
		gun.SetActiveRecursively(false);
		snoodsContainer.SetActiveRecursively(false);
		infoBarTop.Dismiss();
    }

    public void ShowGamePlayElements()
    {
		vise.active = true;
		gun.SetActiveRecursively(true);
		snoodsContainer.SetActiveRecursively(true);
		infoBarTop.BringIn();
    }

    /// <summary>
    /// Hides play, advances the story phase, resets the step and loads the Cinematics scene
    /// additively, with OnMovieCompleted as the callback and the phase as the movie index.
    /// waitingForMovie keeps Update idle until RunGame clears it.
    /// </summary>
    public void PlayStoryMovie()
    {
        HideGamePlayElements();
        story.phase++;
        story.step = 0;
        storyMovieDone = false;
        waitingForMovie = true;


        CinematicManager.callback = OnMovieCompleted;
        CinematicManager.index = story.phase;

        LoadingAnimation.ShowAnimation();
        Application.LoadLevelAdditiveAsync("Cinematics");
        StartCoroutine(WaitOnMovie());
    }

    /// <summary>
    /// Polls once per frame until OnMovieCompleted sets storyMovieDone. It then returns to the
    /// menus if the story is completed, or otherwise shows play and starts a new game, which
    /// reaches RunGame.
    /// </summary>
    private IEnumerator WaitOnMovie()
    {
        while(!storyMovieDone)
        {
            yield return null;
        }
        Debug.Log("Done waiting for movie");
        AudioManager.PlayButtonClick();

        if(story.isCompleted)
        {
            GameCompleteManager.ReturnToMenus();
        }
        else
        {
            ShowGamePlayElements();
            StartNewGame();
        }
    }

    public void OnMovieCompleted()
    {
        Debug.Log("Movie dismissed");
        storyMovieDone = true;
    }

    /// <summary>
    /// LoadBoard reads each key back under the same name, so a key must be changed in both places;
    /// statSnoodsUsed1 holds snoodsUsed, while statSnoodsUsed holds previousSnoodsUsed.
    /// </summary>
    public void SaveBoard()
    {
        //board
        PlayerPrefsEx.SetString("board", gameplayManagerArray[0].GetBoardAsString());
        // Only the types of the two gun snoods are stored, as ints.
        PlayerPrefsEx.SetInt("snoodInGun", (int)gameplayManagerArray[0].gun.snoodNextToFire.type);
        PlayerPrefsEx.SetInt("snoodOnDeck", (int)gameplayManagerArray[0].gun.snoodOnDeck.type);
        PlayerPrefsEx.SetFloat("energy", gameplayManagerArray[0].gun.energyAmount);

        //stats
        PlayerPrefsEx.SetInt("statSnoodsUsed1", gameStats.snoodsUsed);
        PlayerPrefsEx.SetInt("statScore", gameStats.score);
        PlayerPrefsEx.SetInt("statStyleBonus", gameStats.styleBonus);
        PlayerPrefsEx.SetInt("statSnoodsTeleported", gameStats.snoodsTeleported);
        PlayerPrefsEx.SetInt("statSnoodsReleased", gameStats.snoodsReleased);
        PlayerPrefsEx.SetInt("statTotalScore", gameStats.totalScore);
        PlayerPrefsEx.SetInt("statMaxStyleBonus", gameStats.maxStyleBonus);
        PlayerPrefsEx.SetInt("statSnoodsUsedBonus", gameStats.snoodsUsedBonus);
        PlayerPrefsEx.SetInt("statCompletionBonus", gameStats.completionBonus);
        PlayerPrefsEx.SetInt("statPreviousScore", gameStats.previousScore);
        PlayerPrefsEx.SetInt("statPreviousStyleBonus", gameStats.previousStyleBonus);
        PlayerPrefsEx.SetInt("statPreviousTotalScore", gameStats.previousTotalScore);
        PlayerPrefsEx.SetInt("statSnoodsUsed", gameStats.previousSnoodsUsed);
        PlayerPrefsEx.SetInt("statSnoodUsedBonus", gameStats.previousSnoodsUsedBonus);
        PlayerPrefsEx.SetInt("statPreviousCompletionBonus", gameStats.previousCompletionBonus);
        PlayerPrefsEx.SetFloat("statTimeStamp", gameStats.timeStamp);
        PlayerPrefsEx.SetBool("statWon", gameStats.won);

        //options
        PlayerPrefsEx.SetInt("options.snoodSet", (int)options.snoodSet);
        PlayerPrefsEx.SetInt("options.difficulty", (int)options.difficulty);
        PlayerPrefsEx.SetInt("options.inGameDifficulty", (int)options.inGameDifficulty);
        PlayerPrefsEx.SetInt("options.mode", (int)options.mode);
        PlayerPrefsEx.SetInt("options.gameType", (int)options.gameType);

        //misc
        PlayerPrefsEx.SetInt("numGamesWithoutRestarting", numGamesWithoutRestarting);
        PlayerPrefsEx.SetInt("puzzleNumber", puzzle.puzzleNumber);
        PlayerPrefsEx.SetInt("storyPhase", story.phase);
        PlayerPrefsEx.SetInt("storyStep", story.step);
        PlayerPrefsEx.SetBool(KEY_VALID_SAVE_GAME, true);

        // PlayerPrefs.Save writes the pending values, the validity flag included, to disk.
        PlayerPrefs.Save();
        Debug.Log("Saving game state");
    }

    /// <summary>
    /// Restores what SaveBoard wrote into player 0, the stats, the options and the story position;
    /// stored ints are cast straight back to their enums.
    /// </summary>
    public void LoadBoard()
    {
        gameplayManagerArray[0].savedBoard = PlayerPrefsEx.GetString("board");
        // energyAmount and energyTarget both get the same saved value.
        gameplayManagerArray[0].gun.energyAmount = gameplayManagerArray[0].gun.energyTarget = PlayerPrefsEx.GetFloat("energy");
        gameplayManagerArray[0].savedSnoodTypeInGun = (SnoodTypeEnum)PlayerPrefsEx.GetInt("snoodInGun");
        gameplayManagerArray[0].savedSnoodTypeOnDeck = (SnoodTypeEnum)PlayerPrefsEx.GetInt("snoodOnDeck");
        // Marks the round as continued from a save rather than freshly started.
        continuingFromSavedGame = true;

        gameStats.snoodsUsed = PlayerPrefsEx.GetInt("statSnoodsUsed1");
        gameStats.score = PlayerPrefsEx.GetInt("statScore");
        gameStats.styleBonus = PlayerPrefsEx.GetInt("statStyleBonus");
        gameStats.snoodsTeleported = PlayerPrefsEx.GetInt("statSnoodsTeleported");
        gameStats.snoodsReleased = PlayerPrefsEx.GetInt("statSnoodsReleased");
        gameStats.totalScore = PlayerPrefsEx.GetInt("statTotalScore");
        gameStats.maxStyleBonus = PlayerPrefsEx.GetInt("statMaxStyleBonus");
        gameStats.snoodsUsedBonus = PlayerPrefsEx.GetInt("statSnoodsUsedBonus");
        gameStats.completionBonus = PlayerPrefsEx.GetInt("statCompletionBonus");
        gameStats.previousScore = PlayerPrefsEx.GetInt("statPreviousScore");
        gameStats.previousStyleBonus = PlayerPrefsEx.GetInt("statPreviousStyleBonus");
        gameStats.previousTotalScore = PlayerPrefsEx.GetInt("statPreviousTotalScore");
        gameStats.previousSnoodsUsed = PlayerPrefsEx.GetInt("statSnoodsUsed");
        gameStats.previousSnoodsUsedBonus = PlayerPrefsEx.GetInt("statSnoodUsedBonus");
        gameStats.previousCompletionBonus = PlayerPrefsEx.GetInt("statPreviousCompletionBonus");
        gameStats.timeStamp = PlayerPrefsEx.GetFloat("statTimeStamp");
        gameStats.won = PlayerPrefsEx.GetBool("statWon");

        options.snoodSet = (SnoodSet)PlayerPrefsEx.GetInt("options.snoodSet");
        options.difficulty = (DifficultyEnum)PlayerPrefsEx.GetInt("options.difficulty");
        options.inGameDifficulty = (DifficultyEnum)PlayerPrefsEx.GetInt("options.inGameDifficulty");
        options.mode = (GameModeEnum)PlayerPrefsEx.GetInt("options.mode");
        options.gameType = (GameTypeEnum)PlayerPrefsEx.GetInt("options.gameType");

        numGamesWithoutRestarting = PlayerPrefsEx.GetInt("numGamesWithoutRestarting");
        puzzle.puzzleNumber = PlayerPrefsEx.GetInt("puzzleNumber");

        // story phase and story level unique combination of movie and mode
        story.phase = PlayerPrefsEx.GetInt("storyPhase");
        story.step = PlayerPrefsEx.GetInt("storyStep");
    }

    public void InvalidateSaveGame()
    {
        PlayerPrefsEx.SetBool(KEY_VALID_SAVE_GAME, false);
    }

    public bool HasValidSave()
    {
        // HasKey is checked first, so a flag that was never written gives false.
        return PlayerPrefsEx.HasKey(KEY_VALID_SAVE_GAME) && PlayerPrefsEx.GetBool(KEY_VALID_SAVE_GAME);
    }

    private void OnApplicationQuit()
    {
        // Only a round that is being played or is paused is saved. Game over, the nag screen and
        // the story's opening cinematic, before any round exists, are not.
        if((state == GameState.Play || state == GameState.Pause) && gameplayManagerArray != null)
        {
            // SaveBoard indexes gameplayManagerArray[0], which is why the condition above checks
            // the array for null.
            SaveBoard();
        }
    }
}
