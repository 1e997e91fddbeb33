/// <summary>
/// Axis combinations for random movement, numbered from None at 0 to XYZ at 4.
/// </summary>
public enum RandomMoveCoordinates
{
	None,
	XY,
	XZ,
	YZ,
	XYZ
}
