using UnityEngine;

/// <summary>
/// Overlay form of the instructions: on closing it destroys itself and notifies a listener instead
/// of loading the menu.
/// </summary>
public class InstructionManager_Addin : MonoBehaviour
{
	// Callback action when the instructions close
	public delegate void VoidDelegate();
	/// <summary>
	/// Optional static listener, checked for null before it is invoked.
	/// </summary>
	public static VoidDelegate onRemoveInstructions;
	
	// Centralize game objects needed by all methods
	public GameObject[] pages;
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
		buttonPrevious.gameObject.active = false;
		PlayerData.firstTimeInstructionShown = true;
		
		// Hide the loading animation and accept input again
		LoadingAnimation.Hide();
		// Undoes the input block that InstructionManager sets before loading, so this overlay can
		// receive taps.
		UIManager.instance.blockInput = false;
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

		// Close the instructions if we're on the last screen
		if (activePage == pages.Length - 1)
			RemoveInstructions();
		else
		{
			// Deactivate the current page and activate the next one
			pages[activePage].active = false;
			activePage++;
			pages[activePage].active = true;

			// Show the previous button and hide the back button if the second page is shown
			if (activePage == 1)
			{
				// With a single page this branch is never reached, and Next closes the overlay.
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
		RemoveInstructions();
	}

	/// <summary>
	/// Remove the instructions and notify the listener
	/// </summary>
	protected void RemoveInstructions()
	{
		// Unity defers Destroy until the end of the frame, so the listener below still runs while
		// this object exists.
		Destroy(this.gameObject);
		if (onRemoveInstructions != null)
			onRemoveInstructions();
	}
}
