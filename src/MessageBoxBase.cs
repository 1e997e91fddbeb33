using UnityEngine;
using WelteTix;

/// <summary>
/// Base of the modal dialogs. Awake builds the dialog's box from MessageBoxPrefab as a child (or,
/// with no prefab, uses a MessageBox already below the dialog). The box's buttons answer through
/// OK, Cancel and CustomResponse, which ask the dialog's OnOK, OnCancel or OnCustomResponse; a true
/// answer closes the dialog.
/// </summary>
public class MessageBoxBase : MonoBehaviour
{
	public GameObject MessageBoxPrefab;

	protected MessageBox messageBox;

	// The box Awake built from the prefab, replaced when Awake runs again.
	private GameObject builtBox;

	/// <summary>
	/// Subclasses choose MessageBoxPrefab first. Calling it again builds a fresh box, dropping the
	/// previous one.
	/// </summary>
	public virtual void Awake()
	{
		if (builtBox != null)
		{
			builtBox.transform.parent = null;
			Destroy(builtBox);
			builtBox = null;
		}

		if (MessageBoxPrefab != null)
		{
			builtBox = NGUITools.AddChild(gameObject, MessageBoxPrefab);
			messageBox = builtBox.GetComponent<MessageBox>();
		}
		else
		{
			messageBox = GetComponentInChildren<MessageBox>();
		}

		if (messageBox == null)
		{
			DebugLog.Warning(name + " has no MessageBox", DebugType.UI);
		}
	}

	public virtual bool OnOK()
	{
		return true;
	}

	public virtual bool OnCancel()
	{
		return true;
	}

	public virtual bool OnCustomResponse(string response)
	{
		return true;
	}

	public void OK()
	{
		if (OnOK())
		{
			Close();
		}
	}

	public void Cancel()
	{
		if (OnCancel())
		{
			Close();
		}
	}

	public void CustomResponse(string response)
	{
		if (OnCustomResponse(response))
		{
			Close();
		}
	}

	/// <summary>
	/// Dialogs are shown as ScreenManager overlays, so closing goes through HideOverlay, which also
	/// opens the next queued overlay.
	/// </summary>
	protected void Close()
	{
		SoundShot.PlaySoundShot(GameUISounds.SoundFXs.CloseWindow);

		if (ScreenManager.Instance != null)
		{
			ScreenManager.Instance.HideOverlay(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
