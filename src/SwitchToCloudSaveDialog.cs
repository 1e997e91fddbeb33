/*
 * Message box whose prefab comes from its own field, set before base Awake runs; confirming
 * broadcasts LoadGameFromParse and returns true.
 */
using UnityEngine;


public class SwitchToCloudSaveDialog : MessageBoxBase
{
	public GameObject switchToCouldSaveDialogPrefab;

	public override void Awake ()
	{
		MessageBoxPrefab = switchToCouldSaveDialogPrefab;
		base.Awake ();
	}

	public override bool OnOK ()
	{
		MessageManager.SendToListeners(new Message(gameObject,MessageID.LoadGameFromParse));
		return (true);
	}
}
