/*
 * Forwards an OnClick message to any onButtonClick subscribers; with none subscribed, the message
 * is ignored.
 */
using UnityEngine;

public class Button_NGUI : MonoBehaviour {
	
	public delegate void OnButtonClick_EventHandler();


	public event OnButtonClick_EventHandler onButtonClick;

	private bool _pressed;

	void Start () {
	
	}
	
	void Update () {
	}
	
	void OnClick() {
		if (onButtonClick != null) {

			onButtonClick();
		}
	}
}
