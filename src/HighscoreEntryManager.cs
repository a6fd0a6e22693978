/*
 * Collects a high-score name of up to 10 characters from on-screen keys, with static methods
 * reaching the instance stored in Awake. ShowHighscoreEntry opens the panel and marks no name as
 * entered. Until a key is pressed, GetLastEnteredName returns "Snood", and the first key clears
 * the label's preset text.
 */
using UnityEngine;

public class HighscoreEntryManager : MonoBehaviour
{
    public static HighscoreEntryManager ins;
    private bool nameEntered;
    private SpriteText highscoreName;
	private bool showing;
	
	public static bool IsShowing() {
		return ins.showing;
	}
	
	UIEZPanel panelHighscoreEntry;

	private void Awake()
	{
		ins = this;
	}

	private void Start()
	{
		highscoreName = GameObject.Find("highscore name").GetComponent<SpriteText>();
		panelHighscoreEntry = gameObject.GetComponent<UIEZPanel>();
		panelHighscoreEntry.Dismiss();
		showing = false;
	}
	
	public static void ShowHighscoreEntry() {
		ins.showing = true;
		ins.panelHighscoreEntry.BringIn();
		ins.nameEntered = false;
	}

	public static void Dismiss()
	{
		ins.panelHighscoreEntry.Dismiss();
		ins.showing = false;
	}

	public static string GetLastEnteredName()
	{
		if(ins.nameEntered)
			return ins.highscoreName.Text;
		return "Snood";
	}

    public static void OnKeySelected(string val)
    {
        if (!ins.nameEntered)
        {
            ins.nameEntered = true;
            ins.highscoreName.Text = string.Empty;
        }
        ins.AddKey(val);
    }

    /// <summary>
    /// "BACK" removes the last character if there is one, and "SPACE" recurses with a space so it
    /// passes the same length check. Any other value is appended only while the text is under 10
    /// characters.
    /// </summary>
    private void AddKey(string val)
    {
        if (val == "BACK") {
            if (highscoreName.Text.Length > 0) {
                highscoreName.Text = highscoreName.Text.Substring(0, highscoreName.Text.Length - 1);
            }
        } else if (val == "SPACE") {
			AddKey(" ");
		} else if (highscoreName.Text.Length < 10) {
            highscoreName.Text += val;
        }
    }
}
