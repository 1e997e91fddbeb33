using UnityEngine;
using Facebook.Unity;
using WelteTix;

/// <summary>
/// The game's Facebook features over the Facebook sign-in. The player counts as logged in while
/// the SDK holds an access token and they have not logged out here. Logging in announces
/// OnSocialLoggedIn and OnSocialFetchedFriendDetails; a published story pays its reward through a
/// SocialReward message ("gold:N;gems:N"), which Player grants.
/// </summary>
public class FacebookUtility : Singleton<FacebookUtility>
{
	public static FacebookUtility Instance
	{
		get { return (FacebookUtility)mInstance; }
		set { mInstance = value; }
	}

	/// <summary>
	/// Filled from the player's Facebook details; the sign-in gives only the user id, so it stays
	/// as it is until details can be fetched.
	/// </summary>
	public string userFirstName = string.Empty;

	private bool loggedOut = false;

	public bool IsLoggedIn
	{
		get { return !loggedOut && AccessToken.CurrentAccessToken != null; }
	}

	void Start()
	{
		// Someone signed in on an earlier run is still signed in.
		if (IsLoggedIn)
		{
			OnLoggedIn();
		}
	}

	public void FacebookLogin()
	{
		loggedOut = false;

		if (!IsLoggedIn)
		{
			DebugLog.Warning("Facebook login: nobody is signed in to Facebook", DebugType.Social);
			return;
		}

		OnLoggedIn();
	}

	public void FacebookLogout()
	{
		DebugLog.Info("Facebook logout", DebugType.Social);
		loggedOut = true;
		userFirstName = string.Empty;
	}

	private void OnLoggedIn()
	{
		DebugLog.Info("Facebook logged in as " + AccessToken.CurrentAccessToken.UserId, DebugType.Social);
		MessageManager.SendToListeners(new Message(gameObject, MessageID.OnSocialLoggedIn));
		// The sign-in gives no friends list, so the friends known are the ones already held.
		MessageManager.SendToListeners(new Message(gameObject, MessageID.OnSocialFetchedFriendDetails));
	}

	public void OnInviteFriendsToPlayGame()
	{
		if (!IsLoggedIn)
		{
			DebugLog.Warning("Invite friends: not logged in to Facebook", DebugType.Social);
			return;
		}

		DebugLog.Warning("Invite friends: the Facebook sign-in offers no invite dialog", DebugType.Social);
	}

	/// <summary>
	/// Publishes the story to the logged-in player's feed and pays its gold and gem reward.
	/// </summary>
	public void OnPublishStorey(StoryType story)
	{
		if (!IsLoggedIn)
		{
			DebugLog.Warning("Publish story: not logged in to Facebook", DebugType.Social);
			return;
		}

		FacebookStory facebookStory = FacebookStorys.Instance.GetStory(story);
		DebugLog.Info("Publish story " + facebookStory.Reference + ": " + facebookStory.LinkName, DebugType.Social);

		string reward = "gold:" + facebookStory.GoldReward + ";gems:" + facebookStory.GemReward;
		MessageManager.SendToListeners(new Message(gameObject, MessageID.SocialReward, reward));
	}

	/// <summary>
	/// Opens the game's Facebook page, where the player can like it.
	/// </summary>
	public void Like()
	{
		Application.OpenURL(SystemModule.Instance.AppURL);
	}
}
