/*
 * Runs the title screen. Start finds buttons, labels and panels by scene object name, records each
 * button's resting local position, sets labels from PlayerData, hides the credits and play panels
 * and slides the main menu buttons in. Handlers move between main menu, credits, play panel and
 * instructions through coroutines that slide buttons out, wait for the slide to end, then swap
 * panels. UIManager.instance.blockInput is set while buttons leave or a scene loads, and cleared
 * when buttons come back in or credits appear. The game-start paths pass mode, difficulty and
 * snood set to GameSetup and then load the "Game" scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using System;

public class TitleManager : MonoBehaviour {
	/// <summary>
	/// Each slide lasts BUTTON_MOVE_TIME, and the same 0.4 also serves as the third button's start
	/// delay. A third button starting at 0.4 ends at 0.8, which is BUTTON_ANIMATION_TIME, the wait
	/// before panels are swapped.
	/// </summary>
	private const float BUTTON_MOVE_TIME = 0.4f;
	private const float BUTTON_MOVE_DELAY = 0.2f;
	private const float BUTTON_ANIMATION_TIME = 0.8f;
	
	/// <summary>
	/// Each wrapper pairs a button with the local position it had when Start ran, which is where it
	/// comes to rest.
	/// </summary>
	private BtnVal buttonPlay;
	private BtnVal buttonInstructions;
	private BtnVal buttonHighScores;
	private BtnVal buttonDifficulty;
	private BtnVal buttonControls;
	private BtnVal buttonSnoodSet;
	private BtnVal buttonClassic;
	private BtnVal buttonPuzzle;
	private BtnVal buttonTimeAttack;
	private BtnVal buttonResume;
	private BtnVal buttonStory;
	private BtnVal buttonPlayBack;
	
	private UIEZPanel panelCredits;
	private UIEZPanel panelMenu;
	private UIEZPanel panelGeneralUI;
	private UIEZPanel panelPlay;
	private UIEZPanel panelJake;
	
	private PackedSprite labelSnoodSet;
	private PackedSprite labelDifficulty;
	private PackedSprite labelControls;
	
	/// <summary>
	/// Buttons slide between their resting spot and 10 units below it.
	/// </summary>
	private Vector3 buttonAnimOffset = new Vector3(0, -10, 0);
	
	private UIButtonBase btnAbout;
	private UIButtonBase btnPurchase;

	// Use this for initialization
	void Start () {
		// GameObject.Find returns null for a missing name, so a renamed scene object makes
		// GetComponent throw here. Every BtnVal must be built before BringInMenuButtons translates
		// the buttons; otherwise oPos would record the shifted spot.
		buttonPlay = new BtnVal(GameObject.Find("button play").GetComponent<UIButtonBase>());
		buttonInstructions = new BtnVal(GameObject.Find("button instructions").GetComponent<UIButtonBase>());
		buttonHighScores = new BtnVal(GameObject.Find("button highscore").GetComponent<UIButtonBase>());
		buttonSnoodSet = new BtnVal(GameObject.Find("button snood set").GetComponent<UIButtonBase>());
		buttonDifficulty = new BtnVal(GameObject.Find("button difficulty").GetComponent<UIButtonBase>());
		buttonControls = new BtnVal(GameObject.Find("button controls").GetComponent<UIButtonBase>());
		buttonClassic = new BtnVal(GameObject.Find("button classic").GetComponent<UIButtonBase>());
		buttonPuzzle = new BtnVal(GameObject.Find("button puzzle").GetComponent<UIButtonBase>());
		buttonTimeAttack = new BtnVal(GameObject.Find("button time attack").GetComponent<UIButtonBase>());
		buttonStory = new BtnVal(GameObject.Find("button story").GetComponent<UIButtonBase>());
		buttonResume = new BtnVal(GameObject.Find("button resume").GetComponent<UIButtonBase>());
		buttonPlayBack = new BtnVal(GameObject.Find("button play back").GetComponent<UIButtonBase>());
		
		btnAbout = GameObject.Find("button about").GetComponent<UIButtonBase>();
		btnPurchase = GameObject.Find("button unlock").GetComponent<UIButtonBase>();
		UpdatePurchaseButtonState();
		
		// The story button stays hidden, although BringInPlayButtons and DismissPlayButtons still
		// animate it.
		buttonStory.btn.gameObject.active = false;
		
		// Resume is offered only when the "saveGameValid" key exists and holds true.
		buttonResume.btn.gameObject.active = PlayerPrefsEx.HasKey("saveGameValid") && PlayerPrefsEx.GetBool("saveGameValid") == true;
		
		labelSnoodSet = GameObject.Find("label snood set").GetComponent<PackedSprite>();
		labelDifficulty = GameObject.Find("label difficulty").GetComponent<PackedSprite>();
		labelControls = GameObject.Find("label controls").GetComponent<PackedSprite>();
		
		// These need the label fields found just above and the values currently held in
		// PlayerData.
		SetSnoodLabel();
		SetDifficultyLabel();
		SetControlsLabel();
		
		panelCredits = GameObject.Find("credits").GetComponent<UIEZPanel>();
		panelMenu = GameObject.Find("menu").GetComponent<UIEZPanel>();
		panelGeneralUI = GameObject.Find("general menu ui").GetComponent<UIEZPanel>();
		panelPlay = GameObject.Find("play menu").GetComponent<UIEZPanel>();
		panelJake = GameObject.Find("panel jake").GetComponent<UIEZPanel>();
		// Only the main menu and general UI stay up at launch.
		panelCredits.Dismiss();
		panelPlay.Dismiss();
		
		BringInMenuButtons();
		
		// check toggle states
		UIStateToggleBtn musicToggle = GameObject.Find("music").GetComponent<UIStateToggleBtn>();
		// Toggles are switched to "Off" only for a disabled setting; otherwise they keep the state
		// set in the scene.
		if(PlayerData.musicActive == false)
		{
			musicToggle.SetToggleState("Off");
		}
		UIStateToggleBtn sfxToggle = GameObject.Find("sounds").GetComponent<UIStateToggleBtn>();
		if(PlayerData.sfxActive == false)
		{
			sfxToggle.SetToggleState("Off");
		}
	}
	
	/// <summary>
	/// Hides the unlock button and its children once the game is bought; it never shows it again.
	/// </summary>
	void UpdatePurchaseButtonState()
	{
		if(PlayerData.gamePurchased == true)
		{
			btnPurchase.gameObject.SetActiveRecursively(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// check for backing out
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape backs out of the innermost screen first: credits, then the play panel, then
			// the instructions overlay. The app quits only when none of these is open and no
			// transition holds input blocked.
			if(panelCredits.gameObject.active == true)
			{
				OnCreditBackButton();
			}
			else if(panelPlay.gameObject.active == true)
			{
				OnButtonPlayBack();
			}
			else if(InstructionManager_Addin.onRemoveInstructions != null)
			{
				InstructionManager_Addin.onRemoveInstructions();
			}
			else if(!UIManager.instance.blockInput)
			{
				// hit escape on menu
				Application.Quit();
			}
		}
	}
	
	/// <summary>
	/// Input is released right away, before the slide in has finished.
	/// </summary>
	protected void BringInMenuButtons() {
		UIManager.instance.blockInput = false;

		// animate each item in
		btnAbout.gameObject.active = true;
		
		// Start delays are 0, 0.2 and 0.4, so the buttons arrive one after another and the last
		// one settles at 0.8.
		AnimatePosition.Do(buttonPlay.btn.gameObject, EZAnimation.ANIM_MODE.By, buttonPlay.oPos + buttonAnimOffset, buttonPlay.oPos, EZAnimation.linear, BUTTON_MOVE_TIME, 0.0f, null, null);
		AnimatePosition.Do(buttonInstructions.btn.gameObject, EZAnimation.ANIM_MODE.By, buttonInstructions.oPos + buttonAnimOffset, buttonInstructions.oPos, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_MOVE_DELAY + 0.0f, null, null);
		AnimatePosition.Do(buttonHighScores.btn.gameObject, EZAnimation.ANIM_MODE.By, buttonHighScores.oPos + buttonAnimOffset, buttonHighScores.oPos, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_MOVE_TIME, null, null);
		
		// Each button is moved 10 units down at once so that it begins its slide from below its
		// resting spot.
		buttonPlay.btn.transform.Translate(buttonAnimOffset);
		buttonInstructions.btn.transform.Translate(buttonAnimOffset);
		buttonHighScores.btn.transform.Translate(buttonAnimOffset);
		
		UpdatePurchaseButtonState();
	}
	
	/// <summary>
	/// Slides out in the opposite order to BringInMenuButtons: high scores at 0, instructions at
	/// 0.2, play at 0.4. All three are gone by 0.8, which is the wait used by the callers.
	/// </summary>
	protected void DismissMenuButtons() {
		UIManager.instance.blockInput = true;
		
		// animate each item out
		AnimatePosition.Do(buttonPlay.btn.gameObject, EZAnimation.ANIM_MODE.To, buttonPlay.oPos + buttonAnimOffset, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_MOVE_TIME, null, null);
		AnimatePosition.Do(buttonInstructions.btn.gameObject, EZAnimation.ANIM_MODE.To, buttonInstructions.oPos + buttonAnimOffset, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_MOVE_DELAY, null, null);
		AnimatePosition.Do(buttonHighScores.btn.gameObject, EZAnimation.ANIM_MODE.To, buttonHighScores.oPos + buttonAnimOffset, EZAnimation.linear, BUTTON_MOVE_TIME, 0.0f, null, null);
		
		btnAbout.gameObject.active = false;
	}
	
	/// <summary>
	/// Three option buttons and four mode buttons are staggered at 0, 0.2, 0.4 (and 0.6 for story).
	/// Resume starts at 0.8 and back at 1.0, so back settles last, at 1.4.
	/// </summary>
	protected void BringInPlayButtons() {
		UIManager.instance.blockInput = false;
		
		// animate each item in
		AnimatePosition.Do(buttonSnoodSet.btn.gameObject, EZAnimation.ANIM_MODE.By, buttonSnoodSet.oPos + buttonAnimOffset, buttonSnoodSet.oPos, EZAnimation.linear, BUTTON_MOVE_TIME, 0.0f, null, null);
		AnimatePosition.Do(buttonDifficulty.btn.gameObject, EZAnimation.ANIM_MODE.By, buttonDifficulty.oPos + buttonAnimOffset, buttonDifficulty.oPos, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_MOVE_DELAY + 0.0f, null, null);
		AnimatePosition.Do(buttonControls.btn.gameObject, EZAnimation.ANIM_MODE.By, buttonControls.oPos + buttonAnimOffset, buttonControls.oPos, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_MOVE_TIME, null, null);

		AnimatePosition.Do(buttonPlayBack.btn.gameObject, EZAnimation.ANIM_MODE.By, buttonPlayBack.oPos + buttonAnimOffset, buttonPlayBack.oPos, EZAnimation.linear, BUTTON_MOVE_TIME, 1.0f, null, null);

		AnimatePosition.Do(buttonClassic.btn.gameObject, EZAnimation.ANIM_MODE.By, buttonClassic.oPos + buttonAnimOffset, buttonClassic.oPos, EZAnimation.linear, BUTTON_MOVE_TIME, 0.0f, null, null);
		AnimatePosition.Do(buttonTimeAttack.btn.gameObject, EZAnimation.ANIM_MODE.By, buttonTimeAttack.oPos + buttonAnimOffset, buttonTimeAttack.oPos, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_MOVE_DELAY + 0.0f, null, null);
		AnimatePosition.Do(buttonPuzzle.btn.gameObject, EZAnimation.ANIM_MODE.By, buttonPuzzle.oPos + buttonAnimOffset, buttonPuzzle.oPos, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_MOVE_TIME, null, null);
		AnimatePosition.Do(buttonStory.btn.gameObject, EZAnimation.ANIM_MODE.By, buttonStory.oPos + buttonAnimOffset, buttonStory.oPos, EZAnimation.linear, BUTTON_MOVE_TIME, 0.6f + 0.0f, null, null);
		
		AnimatePosition.Do(buttonResume.btn.gameObject, EZAnimation.ANIM_MODE.By, buttonResume.oPos + buttonAnimOffset, buttonResume.oPos, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_ANIMATION_TIME, null, null);

		
		// Every play-panel button is moved 10 units down at once, as in BringInMenuButtons.
		buttonSnoodSet.btn.transform.Translate(buttonAnimOffset);
		buttonDifficulty.btn.transform.Translate(buttonAnimOffset);
		buttonControls.btn.transform.Translate(buttonAnimOffset);
		
		buttonClassic.btn.transform.Translate(buttonAnimOffset);
		buttonTimeAttack.btn.transform.Translate(buttonAnimOffset);
		buttonPuzzle.btn.transform.Translate(buttonAnimOffset);
		buttonStory.btn.transform.Translate(buttonAnimOffset);
		buttonResume.btn.transform.Translate(buttonAnimOffset);
		
		buttonPlayBack.btn.transform.Translate(buttonAnimOffset);
	}
	
	/// <summary>
	/// Start delays run roughly opposite to BringInPlayButtons, so back and resume leave first and
	/// classic last.
	/// </summary>
	protected void DismissPlayButtons() {
		UIManager.instance.blockInput = true;
		
		// animate each item out
		AnimatePosition.Do(buttonSnoodSet.btn.gameObject, EZAnimation.ANIM_MODE.To, buttonSnoodSet.oPos + buttonAnimOffset, EZAnimation.linear, BUTTON_MOVE_TIME, 0.6f, null, null);
		AnimatePosition.Do(buttonDifficulty.btn.gameObject, EZAnimation.ANIM_MODE.To, buttonDifficulty.oPos + buttonAnimOffset, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_MOVE_TIME, null, null);
		AnimatePosition.Do(buttonControls.btn.gameObject, EZAnimation.ANIM_MODE.To, buttonControls.oPos + buttonAnimOffset, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_MOVE_DELAY, null, null);
		AnimatePosition.Do(buttonPlayBack.btn.gameObject, EZAnimation.ANIM_MODE.To, buttonPlayBack.oPos + buttonAnimOffset, EZAnimation.linear, BUTTON_MOVE_TIME, 0.0f, null, null);
		
		AnimatePosition.Do(buttonClassic.btn.gameObject, EZAnimation.ANIM_MODE.To, buttonClassic.oPos + buttonAnimOffset, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_ANIMATION_TIME, null, null);
		AnimatePosition.Do(buttonTimeAttack.btn.gameObject, EZAnimation.ANIM_MODE.To, buttonTimeAttack.oPos + buttonAnimOffset, EZAnimation.linear, BUTTON_MOVE_TIME, 0.6f, null, null);
		AnimatePosition.Do(buttonPuzzle.btn.gameObject, EZAnimation.ANIM_MODE.To, buttonPuzzle.oPos + buttonAnimOffset, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_MOVE_TIME, null, null);
		AnimatePosition.Do(buttonStory.btn.gameObject, EZAnimation.ANIM_MODE.To, buttonStory.oPos + buttonAnimOffset, EZAnimation.linear, BUTTON_MOVE_TIME, BUTTON_MOVE_DELAY, null, null);
		
		AnimatePosition.Do(buttonResume.btn.gameObject, EZAnimation.ANIM_MODE.To, buttonResume.oPos + buttonAnimOffset, EZAnimation.linear, BUTTON_MOVE_TIME, 0.0f, null, null);
	}
	
	public void OnAboutButton() {
		AudioManager.PlayButtonClick();
		StartCoroutine(ShowCredits());
		
		AnalyticsComponent.ScreenView("menu/credits");
	}
	
	public void OnPlayButton() {
		AudioManager.PlayButtonClick();
		StartCoroutine(ShowPlayButtons());
	}
	
	public void OnButtonResume() {
		AudioManager.PlayButtonClick();
		ResumeGame();
	}
	
	public void OnHighscoresButton() {
		AudioManager.PlayButtonClick();
		StartCoroutine(LoadLevel("Highscores"));
		
		AnalyticsComponent.ScreenView("menu/highscore");
	}
	
	public void OnInstructionsButton() {
		AudioManager.PlayButtonClick();
		// The instructions scene loads additively, so this screen stays alive. Setting the
		// callback makes Escape in Update close the instructions, and InstructionsGone runs when
		// they are removed.
		StartCoroutine(LoadLevelAdd("Instructions-Addin"));
		InstructionManager_Addin.onRemoveInstructions = InstructionsGone;
		
		AnalyticsComponent.ScreenView("menu/instructions");
	}
	
	void InstructionsGone() {
		// Cleared first so that a later Escape on the menu goes back to the quit branch.
		InstructionManager_Addin.onRemoveInstructions = null;
		
		panelMenu.BringIn();
		BringInMenuButtons();
	}
	
	public IEnumerator ShowCredits() {
		DismissMenuButtons();
		// Matches BUTTON_ANIMATION_TIME, the moment the last menu button has left.
		yield return new WaitForSeconds(0.8f);
		panelMenu.Dismiss();
		panelJake.Dismiss();
		panelGeneralUI.Dismiss();
		panelCredits.BringIn();
		// Credits have no slide in, so input is released as soon as the panel is up.
		UIManager.instance.blockInput = false;
	}
	
	public IEnumerator ShowPlayButtons(){
		DismissMenuButtons();
		yield return new WaitForSeconds(0.8f);
		panelMenu.Dismiss();
		panelJake.Dismiss();
		panelPlay.BringIn();
		
		UpdatePurchaseButtonState();
		
		// Checked again on every opening, not only in Start, so the resume button follows the
		// current save flag.
		buttonResume.btn.gameObject.active = PlayerPrefsEx.HasKey("saveGameValid") && PlayerPrefsEx.GetBool("saveGameValid") == true;

		BringInPlayButtons();
		yield return new WaitForSeconds(BUTTON_ANIMATION_TIME);
	}
	
	public void OnButtonPlayBack() {
		AudioManager.PlayButtonClick();
		StartCoroutine(BackFromPlayButtons());
	}
	
	public IEnumerator BackFromPlayButtons() {
		DismissPlayButtons();
		// Panels are swapped only after this wait, and BringInMenuButtons then releases input.
		yield return new WaitForSeconds(BUTTON_ANIMATION_TIME);
		panelMenu.BringIn();
		panelGeneralUI.BringIn();
		panelPlay.Dismiss();
		panelJake.BringIn();
		
		BringInMenuButtons();
		yield return new WaitForSeconds(BUTTON_ANIMATION_TIME);
	}
	
	public IEnumerator LoadLevel(string levelName) {
		// Input stays blocked from here on; the new scene replaces this one, so nothing here
		// clears it.
		UIManager.instance.blockInput = true;
		DismissMenuButtons();
		yield return new WaitForSeconds(BUTTON_ANIMATION_TIME);

		LoadingAnimation.ShowAnimation();
		panelMenu.Dismiss();
		
		// The load is started but not awaited, so the coroutine ends here.
		Application.LoadLevelAsync(levelName);
	}
	
	public IEnumerator LoadLevelAdd(string levelName) {
		UIManager.instance.blockInput = true;
		DismissMenuButtons();
		yield return new WaitForSeconds(BUTTON_ANIMATION_TIME);
		
		LoadingAnimation.ShowAnimation();
		panelMenu.Dismiss();
		
		// The additive load keeps the title scene; the instructions scene returns through
		// onRemoveInstructions.
		Application.LoadLevelAdditiveAsync(levelName);
	}
	
	public void OnCreditBackButton() {
		AudioManager.PlayButtonClick();
		// Panels return at once with no wait, unlike the other back paths.
		panelMenu.BringIn();
		panelJake.BringIn();
		panelGeneralUI.BringIn();
		panelCredits.Dismiss();
		
		BringInMenuButtons();
	}
	
	public void ToggleMusic()
	{
		AudioManager.ToggleMusic();
	}
	
	public void ToggleSFX()
	{
		AudioManager.ToggleSFX();
	}
	
	// this should really just be a toggle button...
	public void OnButtonSnoodSet() {
		AudioManager.PlayButtonClick();
		PlayerData.ToggleSnoodSet();
		SetSnoodLabel();
	}
	
	public void OnButtonDifficulty() {
		AudioManager.PlayButtonClick();
		PlayerData.ToggleDifficulty();
		SetDifficultyLabel();
	}
	
	public void OnButtonControls() {
		AudioManager.PlayButtonClick();
		
		// Flips between the two schemes; either value leads to the other.
		if(PlayerData.controlScheme == Controls.ONE_TAP) {
			PlayerData.controlScheme = Controls.TAP_AND_DRAG;
		}
		else {
			PlayerData.controlScheme = Controls.ONE_TAP;
		}
		
		SetControlsLabel();
	}
	
	private void SetSnoodLabel() {
		SnoodSet snoodSet = PlayerData.snoodSet;
		// The sprite needs animations named exactly like the enum members, i.e. "Classic" and
		// "New".
		string setName = System.Enum.GetName(typeof(SnoodSet), snoodSet);
		labelSnoodSet.PlayAnim(setName);
	}
	
	private void SetDifficultyLabel() {
		DifficultyEnum diff = PlayerData.difficulty;
		// Indexed by the enum's number, so the lookup table must follow DifficultyEnum order:
		// Child 0 up to Evil 4.
		string diffName = AppSettings.diffNameLookup[(int)diff];
		labelDifficulty.PlayAnim(diffName);
	}
	
	private void SetControlsLabel() {
		Controls c = PlayerData.controlScheme;
		string name = string.Empty;
		// A value that matches neither case leaves the name empty before PlayAnim runs.
		switch(c) {
			case Controls.ONE_TAP: name = "AimAndFire"; break;
			case Controls.TAP_AND_DRAG: name = "AimThenFire"; break;
		}
		
		labelControls.PlayAnim(name);
	}
	
	public void OnButtonPlayClassic() {
		AudioManager.PlayButtonClick();
		LoadingAnimation.ShowAnimation();
		// Hiding back stops a return to the menu while the game scene loads.
		buttonPlayBack.btn.gameObject.active = false;
		StartGame(GameModeEnum.Classic, PlayerData.difficulty, PlayerData.snoodSet);
	}
	
	public void OnButtonPlayTimeAttack() {
		AudioManager.PlayButtonClick();
		LoadingAnimation.ShowAnimation();
		buttonPlayBack.btn.gameObject.active = false;
		StartGame(GameModeEnum.TimeAttack, PlayerData.difficulty, PlayerData.snoodSet);
	}
	
	public void OnButtonPlayStory() {
		AudioManager.PlayButtonClick();
		LoadingAnimation.ShowAnimation();
		buttonPlayBack.btn.gameObject.active = false;
		StartGame(GameModeEnum.Story, PlayerData.difficulty, PlayerData.snoodSet);
	}
	
	public void OnButtonPlayPuzzle() {
		AudioManager.PlayButtonClick();
		LoadingAnimation.ShowAnimation();
		buttonPlayBack.btn.gameObject.active = false;
		StartGame(GameModeEnum.Puzzle, PlayerData.difficulty, PlayerData.snoodSet);
	}
	
	private void StartGame(GameModeEnum modeIn, DifficultyEnum diffIn, SnoodSet snoodSetIn) {
		AudioManager.PlayButtonClick();
		LoadingAnimation.ShowAnimation();
		buttonPlayBack.btn.gameObject.active = false;
		
		// Input stays blocked until the scene changes.
		UIManager.instance.blockInput = true;
		// Setup runs before the load so that the Game scene finds the chosen settings; false
		// starts a new game.
		GameSetup.SetupNewGame(modeIn, diffIn, snoodSetIn, false);
		AnalyticsComponent.LogNewGame(modeIn, diffIn, snoodSetIn, false);
		Application.LoadLevelAsync("Game");
	}
	
	private void ResumeGame()
	{
		LoadingAnimation.ShowAnimation();
		buttonPlayBack.btn.gameObject.active = false;
		
		UIManager.instance.blockInput = true;
		// The saved ints are cast straight to the enums, so they must have been stored in the same
		// numbering; true marks a resume. Unlike StartGame, no analytics event is logged.
		GameSetup.SetupNewGame((GameModeEnum)PlayerPrefsEx.GetInt("options.mode"),
	        (DifficultyEnum)PlayerPrefsEx.GetInt("options.difficulty"),
	        (SnoodSet)PlayerPrefsEx.GetInt("options.snoodSet"), true);
		Application.LoadLevelAsync("Game");
	}
	
	private void OnUnlockButton() {
		Debug.Log("purchase check");
		// The nag screen is told it came from the menu and is given a callback, then loaded
		// additively over this scene while input is blocked.
		NagManager_Addin.source = NagManager_Addin.Source.Menu;
		NagManager_Addin.onNagGone = OnNagGone;
		UIManager.instance.blockInput = true;
		Application.LoadLevelAdditive ("Nag-Addin");
	}
	
	void OnNagGone ()
	{
		Debug.Log("instance check");
		// Releases the input that OnUnlockButton blocked.
		UIManager.instance.blockInput = false;
	}
	
	/// <summary>
	/// Pairs a control with its starting local position so that slides can always be computed from
	/// the same resting spot.
	/// </summary>
	private class BtnVal {
		public AutoSpriteControlBase btn;
		public Vector3 oPos;
		public BtnVal(AutoSpriteControlBase btn) {
			this.btn = btn;
			oPos = btn.transform.localPosition;
		}
	}
}
