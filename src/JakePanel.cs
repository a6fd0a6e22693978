/*
 * Shows a message panel. Show sets the text and callback on the instance stored in Awake, and the
 * Continue button dismisses the panel, then runs the callback if one is set.
 */
using UnityEngine;

public class JakePanel : MonoBehaviour
{
	private static JakePanel ins;

	private JakePanelCallback showCallback;

	public SpriteText message;

	private UIEZPanel panel;

	private void Awake()
	{
		ins = this;
	}

	private void Start()
	{
		panel = GetComponent<UIEZPanel>();
		panel.Dismiss();
	}

	public void OnButtonJakeContinue()
	{
		panel.Dismiss();
		if (showCallback != null) {
			showCallback();
		}
	}

	public static void Show(string text, JakePanelCallback callback)
	{
		ins.message.Text = text;
		ins.showCallback = callback;
		ins.panel.BringIn();
	}
}
