/// <summary>
/// Story kinds; NumStoreys follows the single Example value, so it equals 1.
/// </summary>
public enum StoryType
{
	Example,
	NumStoreys
}
