/*
 * Lowercase orientation values, numbered from straight at 0 to unknown at 3.
 */
namespace FyberPlugin
{
	public enum UserSexualOrientation
	{
		straight,
		bisexual,
		gay,
		unknown
	}
}
