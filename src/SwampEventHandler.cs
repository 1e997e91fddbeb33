/*
 * Tap handlers for scene props; each sends its own MessageID through MessageManager with this
 * object as sender, and TapDoor has no body.
 */
using UnityEngine;

public class SwampEventHandler : MonoBehaviour {
    public AudioClip doorknockClip;

	public void TapDoor()
	{
	}

	public void TapSign()
	{
		MessageManager.SendToListeners(new Message(gameObject,MessageID.EnvironamentTapSign));
	}

	public void TapForegroundRock()
	{
		MessageManager.SendToListeners(new Message(gameObject,MessageID.EnvironamentTapForegroundRock));
	}

	public void TapBackgroundRock()
	{
		MessageManager.SendToListeners(new Message(gameObject,MessageID.EnvironamentTapBackgroundRock));
	}
}
