/*
 * Camera orientations: two horizontal, then vertical at 90 and at minus 90.
 */
using UnityEngine;

namespace PaintCraft.Controllers
{
	public enum CameraOrientation
	{
		Horizontal,
		Horizontal180,
		Vertical90,
		VerticalMinus90
	}
}
