/// <summary>
/// Figure-eight directions, two horizontal then two vertical, numbered 0 to 3.
/// </summary>
public enum Figure8Direction
{
	HorizontalLeft,
	HorizontalRight,
	VerticalUp,
	VerticalDown
}
