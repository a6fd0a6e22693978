using UnityEngine;

public class InstructionManager : MonoBehaviour
{
	// Centralize game objects needed by all methods
	public GameObject[] pages;
	/// <summary>
	/// Stays within 0 to pages.Length - 1. The buttons shown keep Previous from running on page 0.
	/// </summary>
	protected int activePage;
	protected UIButtonBase buttonBack;
	protected UIButtonBase buttonPrevious;
	protected UIButtonBase buttonNext;

	/// <summary>
	/// Start is called once at the creation of the scene
	/// </summary>
	void Start()
	{
		// Link up buttons
		buttonBack = GameObject.Find("back button").GetComponent<UIButtonBase>();
		buttonPrevious = GameObject.Find("previous button").GetComponent<UIButtonBase>();
		buttonNext = GameObject.Find("next button").GetComponent<UIButtonBase>();

		// Deactivate each page
		foreach (GameObject page in pages)
			page.active = false;

		// Activate the first page and hide previous button
		activePage = 0;
		// pages must hold at least one entry.
		pages[activePage].active = true;
		// Back is shown only on the first page and Previous only after it, so the two never appear
		// together.
		buttonPrevious.gameObject.active = false;
		// Marked as shown as soon as the first page opens, not when the instructions are finished.
		PlayerData.firstTimeInstructionShown = true;
	}

	/// <summary>
	/// Called once per render update
	/// </summary>
	void Update()
	{
		// Escape key activates the back button
		if (Input.GetKeyDown(KeyCode.Escape))
			OnBackButton();
	}

	/// <summary>
	/// When you press the next button
	/// </summary>
	public void OnNextButton()
	{
		AudioManager.PlayButtonClick();

		// Go back to the title menu if we're on the last screen
		if (activePage == pages.Length - 1)
			GoToTitleMenu();
		else
		{
			// Deactivate the current page and activate the next one
			pages[activePage].active = false;
			activePage++;
			pages[activePage].active = true;

			// Show the previous button and hide the back button if the second page is shown
			if (activePage == 1)
			{
				// With a single page this branch is never reached, and Next leaves straight away.
				buttonPrevious.gameObject.active = true;
				buttonBack.gameObject.active = false;
			}
		}
	}

	/// <summary>
	/// When you press the previous button
	/// </summary>
	public void OnPreviousButton()
	{
		AudioManager.PlayButtonClick();

		// Deactivate the current page and activate the previous one
		pages[activePage].active = false;
		// Safe only while activePage > 0, which holds because the previous button is hidden on
		// page 0.
		activePage--;
		pages[activePage].active = true;

		// Hide the previous button and show the back button if the first page is shown
		if (activePage == 0)
		{
			buttonPrevious.gameObject.active = false;
			buttonBack.gameObject.active = true;
		}
	}

	/// <summary>
	/// When you press the back button
	/// </summary>
	public void OnBackButton()
	{
		AudioManager.PlayButtonClick();
		GoToTitleMenu();
	}

	/// <summary>
	/// Tell the level to go back to the title screen
	/// </summary>
	protected void GoToTitleMenu()
	{
		// Deactivate all UI elements
		buttonBack.gameObject.active = false;
		// All three buttons are hidden so none can start a second load.
		buttonPrevious.gameObject.active = false;
		buttonNext.gameObject.active = false;

		// Go to the menu
		LoadingAnimation.ShowAnimation();
		// Input stays blocked for the rest of this scene while the menu loads.
		UIManager.instance.blockInput = true;
		Application.LoadLevelAsync("Top Level Menu");
	}
}
