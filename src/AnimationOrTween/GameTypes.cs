/// <summary>
/// Shared enumerations for the game and its UI: kinds of game and mode, snood kinds, states and
/// moods, and the difficulty, control scheme and snood set choices, plus the trigger, direction and
/// enable/disable options for animation or tween playback. Several enums end in a MAX member equal
/// to the count of the members before it, e.g. GAME_TYPE_MAX is 3.
/// </summary>
public enum IAPProvider
{
	Google,
}

public enum GameTypeEnum
{
	GAME_TYPE_SINGLEPLAYER	= 0,
	GAME_TYPE_MULTIPLAYER	= 1,
	GAME_TYPE_CHALLENGE		= 2,
	GAME_TYPE_MAX,
}

public enum SnoodStateEnum
{
	SNOOD_STATE_INVALID = 0,
	SNOOD_STATE_IN_BOARD,
	SNOOD_STATE_FALLING,
	SNOOD_STATE_ON_DECK,
	SNOOD_STATE_IN_GUN,
	SNOOD_STATE_BEING_FIRED,
	SNOOD_STATE_EXPLODING,
	SNOOD_STATE_SHAKING,
	SNOOD_STATE_DISINTEGRATING,
	SNOOD_STATE_SPREADING,
	
	SNOOD_STATE_BEHIND_ON_DECK,	//used in cooperative/presentation mode
	SNOOD_STATE_BEHIND_FIRED,	//used in cooperative/presentation mode.  
	
	SNOOD_STATE_ON_MINIBOARD,	//used in miniboard
	SNOOD_STATE_BEING_LOBBED,		//used in miniboard

}

/// <summary>
/// Numbered from zero, so each value is one below the same name in SnoodTypeEnum: SNOOD_TYPE_JAKE
/// is 2 here but 3 there, because SnoodTypeEnum keeps 0 for INVALID.
/// </summary>
public enum SnoodAnimations
{
	SNOOD_TYPE_SUNNY		= 0,
	SNOOD_TYPE_MILDRED		= 1,
	SNOOD_TYPE_JAKE 		= 2,
	SNOOD_TYPE_SPIKE 		= 3,
	SNOOD_TYPE_GEJI 		= 4,
	SNOOD_TYPE_ZOD 			= 5,
	SNOOD_TYPE_MIDORIBE 	= 6,
	SNOOD_TYPE_NUMBSKULL 	= 7,
	SNOOD_TYPE_ROCK 		= 8,
	SNOOD_TYPE_JOKER		= 9,
	SNOOD_TYPE_WILDCARD		= 10,
	SNOOD_EXPLODING			= 11
}

public enum SnoodTypeEnum
{
	SNOOD_TYPE_INVALID = 0, //0
	
	SNOOD_TYPE_SUNNY,
	SNOOD_TYPE_MILDRED,
	SNOOD_TYPE_JAKE,
	SNOOD_TYPE_SPIKE, 		
	SNOOD_TYPE_GEJI,			
	SNOOD_TYPE_ZOD, 			
	SNOOD_TYPE_MIDORIBE,		
	SNOOD_TYPE_NUMBSKULL,	
	SNOOD_TYPE_ROCK,		
	
	SNOOD_TYPE_JOKER,
	SNOOD_TYPE_WILDCARD,
	
	SNOOD_TYPE_MAX,

	/// <summary>
	/// These three reuse existing values (1 is SUNNY, 7 is MIDORIBE, 11 is WILDCARD), so
	/// Enum.GetName or ToString on such a value may return either name.
	/// </summary>
	SNOOD_TYPE_FIRST_VALID		= 1,
	SNOOD_TYPE_MAX_NON_MAGIC 	= 7,
	SNOOD_FORCE_TYPE			= 11
}

public enum SnoodMoodEnum
{
	SNOOD_MOOD_NEUTRAL = 0,
	SNOOD_MOOD_HAPPY,
	SNOOD_MOOD_ANGRY,
	SNOOD_MOOD_WORRIED,
	SNOOD_MOOD_SAD,
	SNOOD_MOOD_SPECIAL,
	SNOOD_MOOD_ASLEEP,
	SNOOD_MOOD_VISE_ALERT,
	
	SNOOD_MOOD_DYING,
	
	SNOOD_MOOD_MAX
}

public enum Player2StateEnum {
	PLAYER2_STATE_WAITING = 0,
	PLAYER2_STATE_AIMING,
	PLAYER2_STATE_UPDATING,
}

public enum StatType {
	GAMES_PLAYED,	
}

public enum GameModeEnum 
{
    Classic,
    TimeAttack,
    Puzzle,
    Story,
	Max,
}

public enum DifficultyEnum
{
    Child,
    Easy,
    Medium,
    Hard,
    Evil,
}

public enum Controls
{
	ONE_TAP,
	TAP_AND_DRAG,
}

public enum SnoodSet
{
	Classic,
	New,
}

namespace AnimationOrTween
{
	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	public enum Direction
	{
		/// <summary>
		/// The same -1, 0 and 1 that DisableCondition uses for reverse, none and forward.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
