/*
 * Flag values for base and interpolated points, 1 and 2.
 */
using System;

namespace PaintCraft.Tools
{
	[Flags]
	public enum PointType
	{
		BasePoint = 1,
		InterpolatedPoint = 2,
	}
}
