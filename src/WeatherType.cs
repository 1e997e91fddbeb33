/// <summary>
/// Weather kinds, from Clear at 0 through Rain, Snow and Frost to Wind at 4.
/// </summary>
public enum WeatherType
{
	Clear,
	Rain,
	Snow,
	Frost,
	Wind
} // WeatherType
