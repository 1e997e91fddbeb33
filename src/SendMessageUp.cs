/*
 * Calls the configured method name on this object and its ancestors, with no error if nothing
 * receives it.
 */
using UnityEngine;

public class SendMessageUp : MonoBehaviour
{
	public string message;

	public void SendUpwards()
	{
		base.gameObject.SendMessageUpwards(this.message, SendMessageOptions.DontRequireReceiver);
	}
}
