/// <summary>
/// Gender values with explicit numbers: Unknown is 0, Male is 1 and Female is 2.
/// </summary>
public enum GoogleGender
{
	Unknown = 0,
	Male = 1,
	Female = 2
};
