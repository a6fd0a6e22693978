// Stand-in for the NGUI plug-in, which cannot be had here: labels, sprites, image buttons, button
// messages and the UI root, with only the members the game calls. A click sends OnClick to the
// button's object; EZ GUI's blockInput does not stop it.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName;
}

public class UIImageButton : MonoBehaviour
{
}

/// <summary>On a click, while enabled, sends its function name to its target.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (enabled) target.SendMessage(functionName);
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 1024;
}
