namespace PaintCraft.Tools.Filters.MaterialFilter
{
	/// <summary>
	/// Provides texture names that are supported by the system.
	/// </summary>
	public enum TextureName
	{
		/// <summary>
		/// Main is zero and so the default texture name.
		/// </summary>
		Main,
		Tile
	}
}
