/// <summary>
/// Numbering starts at 1, so a default GADBannerSize of 0 matches no named size.
/// </summary>
public enum GADBannerSize
{
	/// <summary>
	/// The iOS standard banner size (320 x 50).
	/// </summary>
	BANNER = 1,

	/// <summary>
	/// The smart banner size. It will have variable width and height slot sizes dependant on the device orientation.
	///
	/// Portrait
	///     iPhone: (320 x 50).
	///     iPad: (768 x 90).
	/// Landscape
	///     iPhone: (480 x 32).
	///     iPad: (1024 x 90).
	/// </summary>
	SMART_BANNER = 2,

	/// <summary>
	/// IAB standard full banner.
	/// </summary>
	FULL_BANNER = 3,

	/// <summary>
	/// IAB standard leaderboard banner.
	/// </summary>
	LEADERBOARD = 4,

	/// <summary>
	/// The IAB standard medium rectangle banner.
	/// </summary>
	MEDIUM_RECTANGLE = 5,
}
