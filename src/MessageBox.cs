using UnityEngine;

/// <summary>
/// The visible box of a MessageBoxBase dialog: icon, text and buttons. Each button's UIButton
/// onClick calls OnOK, OnCancel or OnCustomResponse here; a custom button's GameObject name is the
/// response it gives (e.g. a button named "BuyGold").
/// </summary>
public class MessageBox : MonoBehaviour
{
	public UISprite iconSprite;
	public UILabel TextLabel;
	public UILabel buttonLabel;

	public void SetBodyMessage(string message)
	{
		TextLabel.text = message;
	}

	public void SetButtonText(string text)
	{
		buttonLabel.text = text;
	}

	public void OnOK()
	{
		Dialog.OK();
	}

	public void OnCancel()
	{
		Dialog.Cancel();
	}

	public void OnCustomResponse()
	{
		Dialog.CustomResponse(UIButton.current.gameObject.name);
	}

	// Looked up at click time: the box is parented to its dialog only after it is created.
	private MessageBoxBase Dialog
	{
		get
		{
			return NGUITools.FindInParents<MessageBoxBase>(gameObject);
		}
	}
}
