using UnityEngine;

/// <summary>
/// The cinematic manager.
/// </summary>
public class CinematicManager : MonoBehaviour 
{
	/// <summary>
	/// Callback action when the cinematic has removed
	/// </summary>
	public delegate void VoidCallback();
	/// <summary>
	/// Must be assigned before the first click or Escape, because RemoveCinematics invokes it
	/// without a null check.
	/// </summary>
	public static VoidCallback callback;
	
	public static int index;
	public UISprite cinematic1;		// The first cinematic
	public UISprite cinematic2;		// The second cinematic
	
	/// <summary>
	/// Unity start
	/// </summary>
	void Start()
	{
		// Deactive the cinematic
		cinematic1.gameObject.active = false;
		cinematic2.gameObject.active = false;
		
		// Eh, it's cleaner to do all this in a function
		this.SetMovie();
		LoadingAnimation.Hide();
	}
	
	/// <summary>
	/// Set the movie
	/// </summary>
	public void SetMovie()
	{
		// The sprite name is the one-based index, zero padded to two digits: index 0 gives
		// "Cinematic01" and index 9 gives "Cinematic10".
		string episodeCinematicName = "Cinematic" + (index + 1).ToString("00");
		Debug.Log("Showing story movie section " + (index + 1) + " with spriteName " + episodeCinematicName);
		// Indices 0 to 7 use the first sprite and 8 and up use the second, so only one of the two
		// is ever shown.
		if (index < 8)
		{
			cinematic1.spriteName = episodeCinematicName;
			cinematic1.gameObject.active = true;
		}
		else
		{
			cinematic2.spriteName = episodeCinematicName;
			cinematic2.gameObject.active = true;
		}
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Remove any cinematics
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0))
			this.RemoveCinematics();
	}
	
	/// <summary>
	/// Hide the cinematics
	/// </summary>
	protected void RemoveCinematics()
	{
		// Callback onto whom ever called this class
		callback();
		
		// Play a sound
		AudioManager.PlayButtonClick();
		
		// Destroy this object, taking the cinematics with it
		Destroy(this.gameObject);
	}
}
