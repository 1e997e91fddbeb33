using UnityEngine;
using WelteTix;

/// <summary>
/// Login to the Parse backend that held cloud saves, made with the player's Facebook sign-in.
/// That backend no longer exists, so a Facebook login cannot be followed by a Parse login:
/// LoggedInParse stays false and the save game keeps to the device's local save.
/// </summary>
public class LoginUtility : MonoBehaviour
{
	private static bool loggedInParse = false;

	public static bool LoggedInParse
	{
		get { return loggedInParse; }
	}

	void Start()
	{
		MessageManager.RegisterListener(new Listener(MessageID.OnSocialLoggedIn, gameObject, "OnSocialLoggedIn"));
	}

	void OnDestroy()
	{
		MessageManager.UnregisterListeners(gameObject);
	}

	void OnSocialLoggedIn()
	{
		DebugLog.Warning("Parse login: no Parse backend, cloud save stays off", DebugType.Social);
	}
}
