/// <summary>
/// What an item does to the pet when it is used. The mini-game actions lie between MiniGameBegin
/// and MiniGameEnd; Player walks that range and keys each high score by the action's name, so
/// names must not change and new mini-games go just before MiniGameEnd. Items store these values
/// as numbers, so existing values keep their place.
/// </summary>
public enum Actions
{
	NotSet,

	Food_Normal,
	Food_Special,
	Food_Boost_XP,
	Feeding_Outro,

	MiniGameBegin,
	EnterMiniGame_LilysLadybird,
	EnterMiniGame_MusicBox,
	EnterMiniGame_VegetableRaid,
	EnterMiniGame_MatchItems,
	EnterMiniGameActivity_PlayBlocks,
	EnterMiniGameActivity_Train,
	EnterMiniGameActivity_Balloons,
	EnterMiniGameActivity_Bowling,
	EnterMiniGame_MatchCharacters,
	EnterMiniGame_VegetableRaidMrTod,
	MiniGameEnd
}
