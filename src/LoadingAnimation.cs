using UnityEngine;

public class LoadingAnimation : MonoBehaviour 
{
	private const float ONE_DOT_ANIMATION_TIME = 0.3f;	// How long it takes for one dot to diplay
	/// <summary>
	/// One cycle is 4 steps of 0.3 s, which is 1.2 s: no dots for 0 to 0.3, then one, two and three
	/// dots for each following 0.3 s.
	/// </summary>
	private const float THREE_DOTS_ANIM_TIME = ONE_DOT_ANIMATION_TIME * 4;		// The length of the entire animation
	
	private static LoadingAnimation ins;	// The singleton instance of this class
	private SpriteText text;				// The text of the animation
	private float timer;					// The timer of the animation
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		ins = this;
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Get the reference to the text
		text = this.GetComponent<SpriteText>();
		
		// Deactivate the game object
		this.gameObject.active = false;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Handle the timer
		timer += Time.deltaTime;
		string strLoading = "Loading";
		float mod = timer % THREE_DOTS_ANIM_TIME;
		// The literal 0.6 equals two steps and must change with ONE_DOT_ANIMATION_TIME.
		if (mod >= ONE_DOT_ANIMATION_TIME && mod < 0.6f)
			strLoading += ".";
		else if (mod >= 0.6f && mod < ONE_DOT_ANIMATION_TIME * 3)
			strLoading += "..";
		else if (mod >= ONE_DOT_ANIMATION_TIME * 3)
			strLoading += "...";
		
		// Set the text's appearance
		text.Text = strLoading;
	}
	
	/// <summary>
	/// Shows the loading animation
	/// </summary>
	public static void ShowAnimation()
	{
		// Needs an instance that has already woken. Start hides the object, so it stays hidden
		// until this is called.
		ins.gameObject.active = true;
		// Resetting the timer makes each showing start from "Loading" with no dots.
		ins.timer = 0f;
	}
	
	/// <summary>
	/// Hides the loading animation
	/// </summary>
	public static void Hide()
	{
		ins.gameObject.active = false;
	}
}
