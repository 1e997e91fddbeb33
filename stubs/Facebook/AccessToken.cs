// Stand-in for the Facebook SDK's sign-in token (Facebook.Unity.AccessToken): sign-in is a service that is not rebuilt, so nobody is signed in.
namespace Facebook.Unity
{
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }
	}
}
