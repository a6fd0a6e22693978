using UnityEngine;

public class KeyEntry : MonoBehaviour
{
	/// <summary>
	/// On launch asign the key handler on button tap
	/// </summary>
	void Start()
	{
		this.GetComponent<UIButtonBase>().SetInputDelegate(OnButtonTap);
	}

	/// <summary>
	/// Let the management know we clicked a key
	/// </summary>
	/// <param name="ptr">Event type</param>
	void OnButtonTap(ref POINTER_INFO ptr)
	{
		// Passes the object's name without its first character, so an object named "kA" reports
		// "A".
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			HighscoreEntryManager.OnKeySelected(name.Substring(1));
	}
}
