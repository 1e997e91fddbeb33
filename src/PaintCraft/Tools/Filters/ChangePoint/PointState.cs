using System;

namespace PaintCraft.Tools.Filters.ChangePoint
{
	/// <summary>
	/// Defines the possible point states.
	/// </summary>
	[Flags]
	public enum PointState
	{
		/// <summary>
		/// Bits 1, 2 and 4 combine; FirstPoint | LastPoint is 5.
		/// </summary>
		FirstPoint = 1,
		MiddlePoints = 2,
		LastPoint = 4
	}
}
