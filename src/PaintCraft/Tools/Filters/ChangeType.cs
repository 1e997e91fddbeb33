/*
 * Colour components, RGBA then hue, saturation and value, numbered 0 to 6.
 */
namespace PaintCraft.Tools.Filters
{
	public enum ChangeType
	{
		Red,
		Green,
		Blue,
		Alpha,
		Hue,
		Saturation,
		Value
	}
}
