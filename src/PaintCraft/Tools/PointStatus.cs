/*
 * Point status bit flags; NotCopiedToCanvas combines PositionSet, Temporary and ReadyToApply into
 * 0xE.
 */
using System;

namespace PaintCraft.Tools
{
	[Flags]
	public enum PointStatus
	{
		NotSet = 0,
		PositionSet = 0x2,
		Temporary = 0x4,
		ReadyToApply = 0x8,
		CopiedToCanvas = 0x10,
		NotCopiedToCanvas = PositionSet + Temporary + ReadyToApply,
	}
}
