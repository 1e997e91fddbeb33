/*
 * Lowercase connection kinds, with wifi at 0 and three_g at 1.
 */
namespace FyberPlugin
{
	public enum UserConnection
	{
		wifi,
		three_g
	}
}
