/*
 * Lowercase marital status values, numbered from single at 0 to engaged at 4.
 */
namespace FyberPlugin
{
	public enum UserMaritalStatus
	{
		single,
		relationship,
		married,
		divorced,
		engaged
	}
}
