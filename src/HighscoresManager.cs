using UnityEngine;

public class HighscoresManager : MonoBehaviour
{
	// Centralize states and objects that all methods need access to
	public UIStateToggleBtn[] buttons;
	public UIEZPanel panelAreYouSure;
	public UIButtonBase buttonResetYes;
	public UIButtonBase buttonResetNo;
	public PackedSprite spriteJake;
	public PackedSprite spriteAreYouSureBallon;

	private GameModeEnum currentTab;
	/// <summary>
	/// Indexed by (int)GameModeEnum, like buttons. These are the z depths of unfocused tabs, and
	/// the focused tab goes to -1.
	/// </summary>
	private float[] naturalPositions = new float[] { 1f, 3f, 2f };

	/// <summary>
	/// Initialize states/objects
	/// </summary>
	void Awake()
	{
	}

	/// <summary>
	/// Setup the scene at its start
	/// </summary>
	void Start()
	{
		// choose the first button to display: classic
		currentTab = GameModeEnum.Classic;
		
		// hide are you sure screen
		panelAreYouSure.Dismiss();

		// All three tabs are set explicitly so exactly one is on at start.
		FocusButton(GameModeEnum.Classic);
		UnfocusButton(GameModeEnum.Puzzle);
		UnfocusButton(GameModeEnum.TimeAttack);
	}

	/// <summary>
	/// Update once per frame
	/// </summary>
	void Update()
	{
		// Escape key activates one of the back buttons
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape closes the confirmation if it is showing; otherwise it leaves the scene.
			if (panelAreYouSure.gameObject.active)
				OnButtonResetNo();
			else
				OnButtonDone();
		}
	}

	/// <summary>
	/// Classic button action
	/// </summary>
	public void OnButtonClassic()
	{
		AudioManager.PlayButtonClick();

		FocusButton(GameModeEnum.Classic);
		UnfocusButton(GameModeEnum.Puzzle);
		UnfocusButton(GameModeEnum.TimeAttack);
	}

	/// <summary>
	/// Time attack button action
	/// </summary>
	public void OnButtonTimeAttack()
	{
		AudioManager.PlayButtonClick();

		UnfocusButton(GameModeEnum.Classic);
		UnfocusButton(GameModeEnum.Puzzle);
		FocusButton(GameModeEnum.TimeAttack);
	}

	/// <summary>
	/// Puzzle button action
	/// </summary>
	public void OnButtonPuzzle()
	{
		AudioManager.PlayButtonClick();

		UnfocusButton(GameModeEnum.Classic);
		FocusButton(GameModeEnum.Puzzle);
		UnfocusButton(GameModeEnum.TimeAttack);
	}

	/// <summary>
	/// Focus a game mode's button so it's on top and displays
	/// </summary>
	/// <param name="bType">Button type</param>
	private void FocusButton(GameModeEnum bType)
	{
		// buttons needs one entry per GameModeEnum value, in enum order.
		UIStateToggleBtn button = buttons[(int)bType];
		button.SetToggleState("On");
		currentTab = bType;
		// A z of -1 places the focused tab in front of the unfocused ones, which sit at depths 1
		// to 3.
		button.transform.localPosition = new Vector3(button.transform.localPosition.x, button.transform.localPosition.y, -1f);

		// show the scores
		ShowScores(bType);
	}

	/// <summary>
	/// Unfocus a game mode's button so it's on back and hidden
	/// </summary>
	/// <param name="bType">Button type</param>
	private void UnfocusButton(GameModeEnum bType)
	{
		UIStateToggleBtn button = buttons[(int)bType];
		button.SetToggleState("Off");

		button.transform.localPosition = new Vector3(button.transform.localPosition.x, button.transform.localPosition.y, naturalPositions[(int)bType]);
	}

	/// <summary>
	/// Shows the scores of a mode
	/// </summary>
	/// <param name="bType">Game mode type</param>
	private void ShowScores(GameModeEnum bType)
	{
		// Layout is [mode][row][column], and the loops expect at least 5 rows of 3 entries each.
		int[][] scores = PlayerData.bestScores[(int)bType];
		string[][] names = PlayerData.bestScoresNames[(int)bType];

		for (int r = 0; r < 5; r++)
		{
			for (int c = 0; c < 3; c++)
			{
				int score = scores[r][c];
				string name = names[r][c];

				// The objects must be named as diffNameLookup[r] plus " 1" to " 3".
				// GameObject.Find returns null for a missing name, so the next line would throw.
				GameObject obj = GameObject.Find(AppSettings.diffNameLookup[r] + " " + (c + 1));
				obj.transform.Find("score").GetComponent<SpriteText>().Text = score.ToString();
				obj.transform.Find("name").GetComponent<SpriteText>().Text = name;
			}
		}
	}

	/// <summary>
	/// Done button action
	/// </summary>
	public void OnButtonDone()
	{
		// Do not press if are you sure
		if (UIPanelManager.instance.CurrentPanel.GetInstanceID() == panelAreYouSure.GetInstanceID())
			return;

		// The buttons are hidden before the asynchronous load so they cannot be tapped again while
		// it runs.
		GameObject.Find("button done").active = false;
		GameObject.Find("button reset").active = false;
		// Update stops, so a second Escape while the menu scene loads finds no hidden button
		enabled = false;

		LoadingAnimation.ShowAnimation();
		AudioManager.PlayButtonClick();

		Application.LoadLevelAsync("Top Level Menu");
	}

	/// <summary>
	/// Reset button action
	/// </summary>
	public void OnButtonReset()
	{
		// Do not press if are you sure
		if (UIPanelManager.instance.CurrentPanel.GetInstanceID() == panelAreYouSure.GetInstanceID())
			return;
		
		AudioManager.PlayButtonClick();

		// Scale the confirmation elements into view
		AnimateScale.Do(buttonResetYes.gameObject, EZAnimation.ANIM_MODE.By, Vector3.zero, Vector3.one, EZAnimation.elasticOut, 2.5f, 0.3f, null, null);
		AnimateScale.Do(buttonResetNo.gameObject, EZAnimation.ANIM_MODE.By, Vector3.zero, Vector3.one, EZAnimation.elasticOut, 2.5f, 0.4f, null, null);
		AnimateScale.Do(spriteJake.gameObject, EZAnimation.ANIM_MODE.By, Vector3.zero, Vector3.one, EZAnimation.elasticOut, 2.5f, 0f, null, null);
		AnimateScale.Do(spriteAreYouSureBallon.gameObject, EZAnimation.ANIM_MODE.By, Vector3.zero, Vector3.one, EZAnimation.elasticOut, 2.5f, 0.1f, null, null);

		UIPanelManager.instance.BringIn("are you sure panel");
	}

	/// <summary>
	/// Yes to having to reset confirmations - reset
	/// </summary>
	public void OnButtonResetYes()
	{
		AudioManager.PlayButtonClick();

		// Resetting first means the ShowScores call below shows the cleared table for the current
		// tab.
		PlayerData.ResetHighScores();

		// Shrink down all the are you sure haptics so that when a panel comes in they all are at 0 scale
		this.DismissResesConfirmation();

		// Reshow the scores
		ShowScores(currentTab);
	}

	/// <summary>
	/// Dismiss the reset confirmation screen
	/// </summary>
	void DismissResesConfirmation()
	{
		// This local shadows the component's own transform property and refers to the yes button.
		Transform transform = buttonResetYes.transform;
		Vector3 s = Vector3.zero;

		spriteAreYouSureBallon.transform.localScale = s;
		spriteJake.transform.localScale = s;
		buttonResetNo.transform.localScale = s;
		transform.localScale = s;

		// Bringing the highscore panel back in is what closes the confirmation panel.
		UIPanelManager.instance.BringIn("Highscore Panel");
	}

	/// <summary>
	/// Make reset go away
	/// </summary>
	public void OnButtonResetNo()
	{
		AudioManager.PlayButtonClick();

		// Shrink down all the are you sure haptics so that when a panel comes in they all are at 0 scale
		this.DismissResesConfirmation();
	}
}
