/// <summary>
/// Tutorial UI display selections, numbered from None at 0 to EnergyPotion at 7.
/// </summary>
public enum TutorialDisplayUI
{
	None,
	Food,
	Shop,
	Custom,
	Energy,
	All,
	SwampShop,
	EnergyPotion
}
