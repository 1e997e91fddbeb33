/// <summary>
/// Hand animation kinds, numbered from Pulse at 0 to PointingTopRight at 6.
/// </summary>
public enum HandAnimationType
{
	Pulse,
	Tickle,
	DragFood,
	PointingHorizontal,
	PointingVertical,
	PointingTopLeft,
	PointingTopRight
}
