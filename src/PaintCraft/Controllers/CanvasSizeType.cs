/*
 * Canvas sizing modes, screen, fixed or outline image size, numbered 0 to 2.
 */
namespace PaintCraft.Controllers
{
	public enum CanvasSizeType
	{
		ScreenSize,
		FixedSize,
		OutlineImageSize
	}
}
