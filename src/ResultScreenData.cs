/*
 * Static fields shared across screens, with Reset restoring defaults and the static constructor
 * calling Reset before first use. HasGold and HasGems are true only for positive amounts. Reset
 * sets name to "none" and leaves highScore and characterGameType unchanged, so those two carry
 * over between resets.
 */
using UnityEngine;

public static class ResultScreenData
{
	public static string 	name 			= "";
	public static int 		xp				= 0;
	public static int		gold			= 0;
	public static int		maxGold			= 0;
	public static int 		gems			= 0;
	public static int		maxGems			= 0;
	public static int		score			= 0;
	public static int		highScore		= 0;
	public static bool 		newHighScore	= false;
	public static float		completion		= 0f;

	public static AudioClip[] voClips 				= null;
	public static CharacterMiniGameScreen.CharacterGameType characterGameType;
	
	public static BaseItem	standardFoodItem;
	public static int  		XPTimedQuestMultiplier		= 0;
	public static int		goldTimedQuestMultiplier	= 0;
	public static BaseItem  foodItem		= null;
	public static int  		foodReward		= 0;
	public static BaseItem  specialItem		= null;
	public static BaseItem	journalItem		= null;

	public static bool HasGold
	{
		get
		{
			return gold > 0;
		}
	}

	public static bool HasGems
	{
		get
		{
			return gems > 0;
		}
	}
	
	static ResultScreenData()
	{
		Reset();
	}
	
	public static void Reset()
	{
		name		 	= "none";
		xp				= 0;
		gold			= 0;
		gems			= 0;
		completion		= 0f;
		maxGold			= 0;
		maxGems			= 0;
		voClips			= null;

		newHighScore	= false;
		score			= 0;
		standardFoodItem = null;
		XPTimedQuestMultiplier	= 0;
		goldTimedQuestMultiplier= 0;
		foodItem		= null;
		foodReward		= 0;
		specialItem		= null;
		journalItem		= null;
	}
}
