/// <summary>
/// Tutorial guide overlay prompts, numbered from None at 0 to TapMouth at 15.
/// </summary>
public enum TutorialOverlayType
{
	None,
	TickleCharacter,
	TapShopButton,
	BuyItemInTheShop,
	DragItemIntoMouth,
	TapLowerBody,
	TapUpperBody,
	TapEnergyButton,
	TapFoodButton,
	TapSleepButton,
	TapEnergyPotionButton,
	TapShrekSleeping,
	TapCloseButton,
	TapCustomButton,
	TapHead,
	TapMouth
}
