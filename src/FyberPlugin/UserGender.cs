/*
 * Lowercase gender values, with male at 0, female at 1 and other at 2.
 */
namespace FyberPlugin
{
	public enum UserGender
	{
		male,
		female,
		other
	}
}
