// Stand-in for the engine's player, which cannot be had here: it boots the game as the engine's
// player does (the objects kept across scenes, then the first scene) and plays it frame by frame
// from typed commands, printing what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

internal static class Program
{
	static void Main(string[] args)
	{
		PlayerPrefs.Reset(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-player-prefs"));
		Host.Boot(args.Length > 0 ? args[0] : "Top Level Menu", Environment.TickCount);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Console.Write(Host.Run(line));
		Application.Quit();
	}
}

internal static class Host
{
	/// <summary>Creates the objects kept across scenes, then loads the first scene and runs its first frame.</summary>
	internal static void Boot(string firstScene, int seed)
	{
		Engine.Reset(seed);
		Scenes.Register();
		Engine.Build(Scenes.Kept);
		Application.LoadLevel(firstScene);
		Engine.Step();
	}

	/// <summary>Runs one typed command and returns what it prints.</summary>
	internal static string Run(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		string said = "";
		switch (words[0])
		{
			case "look":
				said = Look();
				break;
			case "wait":
				// Unlike the engine's player, time passes only on commands: wait turns seconds
				// into frames at 60 per second, so wait 0.5 runs 30 frames and nothing else; a
				// number that does not parse throws.
				for (int i = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60f); i > 0; i--) Engine.Step();
				return "";
			case "quit":
				Application.Quit();
				return "";
			case "tap":
				said = Tap(arg);
				break;
			case "key":
				if (!Enum.TryParse(arg, out KeyCode key)) return "no key " + arg + "\n";
				Input.PressKey(key);
				break;
			case "press":
				Input.Mouse(ToScreen(arg), true, false);
				break;
			case "move":
				Input.Mouse(ToScreen(arg), false, false);
				break;
			case "release":
				Input.Mouse(Input.mousePosition, false, true);
				break;
			default:
				return "commands: look, tap NAME, key NAME, press X Y, move X Y, release, wait S, quit\n";
		}
		// Every command that reaches here runs exactly one frame after its input, look included,
		// which reads the screen before that frame runs.
		Engine.Step();
		return said;
	}

	static Vector3 ToScreen(string xy)
	{
		string[] p = xy.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Vector3 world = new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), 0f);
		return Camera.main.WorldToScreenPoint(world);
	}

	/// <summary>Active scene objects inside the main camera's view.</summary>
	static IEnumerable<GameObject> Visible()
	{
		Camera cam = Camera.main;
		foreach (GameObject go in Engine.SceneObjects())
		{
			if (!go.active) continue;
			Vector3 p = cam == null ? Vector3.zero : cam.WorldToScreenPoint(go.transform.position);
			if (p.x >= 0f && p.y >= 0f && p.x <= Screen.width && p.y <= Screen.height) yield return go;
		}
	}

	static string Tap(string name)
	{
		foreach (GameObject go in Visible())
		{
			if (go.name != name) continue;
			if (go.GetComponent<AutoSpriteControlBase>() is AutoSpriteControlBase button)
				return button.Tap() ? "" : "input blocked: " + name + "\n";
			if (go.GetComponent<UIButtonMessage>() != null)
			{
				go.SendMessage("OnClick");
				return "";
			}
		}
		return "no visible button: " + name + "\n";
	}

	static string Look()
	{
		StringBuilder s = new StringBuilder();
		GameManager game = null;
		foreach (GameObject go in Visible())
		{
			string path = go.transform.parent == null ? go.name : go.transform.parent.name + "/" + go.name;
			if (go.GetComponent<SpriteText>() is SpriteText text && text.Text != "") s.AppendLine("text   " + path + ": " + text.Text);
			if (go.GetComponent<UILabel>() is UILabel label && label.text != "") s.AppendLine("text   " + path + ": " + label.text);
			if (go.GetComponent<UIStateToggleBtn>() is UIStateToggleBtn toggle) s.AppendLine("button " + go.name + " (" + toggle.StateName + ")");
			else if (go.GetComponent<AutoSpriteControlBase>() != null || go.GetComponent<UIButtonMessage>() != null) s.AppendLine("button " + go.name);
			if (go.GetComponent<PackedSprite>() is PackedSprite sprite && sprite.GetCurAnim() != null && sprite.GetCurAnim().name != null)
				s.AppendLine("sprite " + go.name + ": " + sprite.GetCurAnim().name);
			if (go.GetComponent<UISprite>() is UISprite ui && ui.spriteName != null) s.AppendLine("sprite " + go.name + ": " + ui.spriteName);
			game = go.GetComponent<GameManager>() ?? game;
		}
		if (game != null && game.gameplayManagerArray != null && GameObject.Find("snoods container") != null)
		{
			string board = game.gameplayManagerArray[0].GetBoardAsString().Replace('0', '.');
			for (int row = 0; row < 13; row++) s.AppendLine("board  " + (row % 2 == 1 ? " " : "") + string.Join(" ", board.Substring(row * 9, 9).ToCharArray()));
			Gun gun = game.gameplayManagerArray[0].gun;
			s.AppendLine("gun    " + Piece(gun.snoodNextToFire) + ", on deck " + Piece(gun.snoodOnDeck));
		}
		foreach (GameObject go in Engine.SceneObjects())
			foreach (Component c in go.components)
				if (c is AudioSource source && source.isPlaying && !source.mute) s.AppendLine("music  " + source.clip.name);
		if (AudioSource.played.Count > 0) s.AppendLine("sounds " + string.Join(", ", AudioSource.played));
		AudioSource.played.Clear();
		return s.ToString();
	}

	static string Piece(Snood snood)
	{
		return snood == null ? "-" : ((char)('0' + (int)snood.type)).ToString();
	}
}
