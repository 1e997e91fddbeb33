/// <summary>
/// Currency kinds with explicit values: Gold is 0, Gems is 1 and None is 2.
/// </summary>
public enum CurrencyTypes
{
	Gold = 0,
	Gems = 1,
	None = 2
};
