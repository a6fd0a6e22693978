using System;
using UnityEngine;
using System.Collections.Generic;

public static class AppSettings {
	
	// Local Preferences
	public const int NB_LEVELS = 5;
	public const int NB_DIFFICULTY_LEVELS = 5;
	public const int NB_MODES = 3;
	public const int NB_HIGHSCORES = 3;
	const bool _TESTING = false;
	public const string VERSION = "1.1.0";
	public const int VERSION_CODE = 1100;
	public const bool PAID_VERSION = true;
	
	// Angle in degrees we's like to rotate the background fog for the Blue Side
	public static float blueFogAngle = 0.0f;
	
	// Angle in degrees we's like to rotate the background fog for the Red/Food Side
	public static float redFogAngle = 0.0f;
	
	// Vertical Stars Setting
	public static float bgStar1 = 0f;
	public static float bgStar2 = 10.24f;
	
	
	/// <summary>
	/// Keys are DifficultyEnum values cast to int. A difficulty with no entry here makes an indexer
	/// lookup for it throw.
	/// </summary>
	public static Dictionary<int, string> diffNameLookup = new Dictionary<int, string>{
		{ (int) DifficultyEnum.Child, "child" },
		{ (int) DifficultyEnum.Easy, "easy" },
		{ (int) DifficultyEnum.Hard, "hard" },
		{ (int) DifficultyEnum.Medium, "medium" },
        { (int) DifficultyEnum.Evil, "evil" }		
	};
	
	enum StoreProviders {
		GooglePlay	=	0,
		Apple		=	1,
		Amazon		=	2,
		Nook		=	3,
		Samsung		=	4
	}
	
	/// <summary>
	/// Holds the member name as a string, here "GooglePlay".
	/// </summary>
	public static readonly string STORE = System.Enum.GetName(typeof(StoreProviders), StoreProviders.GooglePlay);
	
	/// <summary>
	/// True in every debug build, whatever _TESTING is set to.
	/// </summary>
	public static bool TESTING {
		get { return ( Debug.isDebugBuild || _TESTING ); }
	}
}
