/// <summary>
/// Advert placement locations; Num follows all eight, so its value is 8.
/// </summary>
public enum AdvertLocation
{
	ShopScreenGem,
	ShopScreenGold,
	MinigameFinish,
	CharacterMinigameFinish,
	CharacterMinigameFinishPointsBoost,
	CharacterSleep,
	CharacterScreenTop,
	CharacterScreenBottom,
	Num
};
