/// <summary>
/// Balloon priority modes, with None at 0 followed by Closest, Drag and Deflate.
/// </summary>
public enum BalloonPriority
{
	None,
	Closest,
	Drag,
	Deflate
}
