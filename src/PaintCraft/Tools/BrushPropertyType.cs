namespace PaintCraft.Tools
{
	/// <summary>
	/// The type of a brush property (fixed or adjustable).
	/// </summary>
	public enum BrushPropertyType
	{
		/// <summary>
		/// Fixed is zero, so an unset property type reads as Fixed.
		/// </summary>
		Fixed,
		Adjustable
	}
}
