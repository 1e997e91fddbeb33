/*
 * Screen kinds, numbered from CharacterScreen at 0 to ColouringScreen at 20, with the two store
 * variants placed apart.
 */
using UnityEngine;

public enum ScreenType
{
	CharacterScreen,
	BookScreen,
	StoreScreen,
	LoadingScreen,
	MiniGameScreen,
	DebugScreen,
	LevelUpScreen,
	CharacterMiniGameScreen,
	ResultScreen,
	LevelMapScreen,
	CoverScreen,
	Match3Screen,
	DailyRewardScreen,
	SettingsScreen,
	DebugCharacterAnimScreen,
	CustomizationScreen,
	LevelRewardScreen,
	CharacterSelectScreen,
	GameSelectScreen,
	FeedingScreen,
	ColouringScreen,

	StoreScreenGems = 1000,
	StoreScreenGold,

	/// <summary>
	/// This follows StoreScreenGold at 1001, so its value is 1002.
	/// </summary>
	NumScreens,
};
