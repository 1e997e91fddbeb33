/// <summary>
/// Nine screen positions in a three-by-three grid, listed row by row from the upper left.
/// </summary>
public enum ScreenPosition
{
	UpperLeft,
	UpperMiddle,
	UpperRight,
	
	Left,
	Middle,
	Right,

	LowerLeft,
	LowerMiddle,
	LowerRight
}
