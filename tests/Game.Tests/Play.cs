using System.Globalization;
using UnityEngine;

/// <summary>Starts games through the menu and reaches into the running game's own objects.</summary>
internal static class Play
{
	internal static GameManager Manager { get { return GameObject.Find("game manager").GetComponent<GameManager>(); } }
	internal static GameplayManager Field { get { return Manager.gameplayManagerArray[0]; } }
	internal static SnoodBoard Board { get { return Field.snoodBoard; } }
	internal static Gun Gun { get { return Field.gun; } }

	/// <summary>A fresh install that has seen the first-time instructions and tip starts a game from the menu.</summary>
	internal static void Start(string modeButton, DifficultyEnum difficulty = DifficultyEnum.Child, Controls controls = Controls.ONE_TAP, SnoodSet snoodSet = SnoodSet.Classic)
	{
		Launch.Fresh();
		PlayerData.firstTimeInstructionShown = true;
		PlayerData.firstTimeHowToPauseShown = true;
		PlayerData.difficulty = difficulty;
		PlayerData.controlScheme = controls;
		PlayerData.snoodSet = snoodSet;
		Launch.Run("tap button play", "wait 2.5", "tap " + modeButton, "wait 0.2");
	}

	/// <summary>Replaces the board by rows in the saved string's characters, top row first.</summary>
	internal static void SetBoard(params string[] rows)
	{
		Board.RemoveAllSnoods();
		Board.updateFromString(string.Concat(rows).PadRight(117, '0'));
		Field.recalculateBoardLists();
		Board.updateSnoodPresence();
		Launch.Run("wait 0.1");
	}

	/// <summary>Loads the gun with the type, then a touch at the world point aims and its release fires.</summary>
	internal static void Fire(SnoodTypeEnum type, float x, float y)
	{
		Gun.snoodNextToFire.type = type;
		Launch.Run("press " + Number(x) + " " + Number(y), "release", "wait 1.5");
	}

	/// <summary>Straight up the middle column, which lands in column 4.</summary>
	internal static void FireUp(SnoodTypeEnum type)
	{
		Fire(type, Gun.SNOOD_NEXT_TO_FIRE_X_POSITION, 0f);
	}

	internal static string Rows()
	{
		return Field.GetBoardAsString();
	}

	static string Number(float f)
	{
		return f.ToString(CultureInfo.InvariantCulture);
	}
}
