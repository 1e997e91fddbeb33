/*
 * Shows a character-unlock popup for the current character when a message asks for it, and fades
 * it in and out through one shared alpha tween while a collider on the popup root takes clicks.
 * Start hides everything and registers the listeners. A show request creates the prefab instance
 * under the root on first use, then fades it in. Dismiss runs on Escape, on a completed purchase
 * or on an unlock-purchase button, fades out and broadcasts a close message. Once the fade reaches
 * zero alpha, OnFinishTween deactivates the children and destroys the created popups.
 */
using WelteTix;
using UnityEngine;

public class PopupInfoBox : MonoBehaviour {

	private GameObject donkeyUnlockPopup;
	private GameObject pussUnlockPopup;
	public GameObject donkeyUnlockPopupPrefab;
	public GameObject pussUnlockPopupPrefab;
	public CharacterDownloadPopup characterDownloadPopup;
	public GameObject allPopups;
	public TweenAlpha tweenPopup;
	private float nextPlayTime = 0.0f;
	public UIWidget popupsAlpha;

	// Use this for initialization
	void Start () {
		SetAllInactive();
		MessageManager.RegisterListener(new Listener(MessageID.PopupMessageCharacterLocked, base.gameObject, "ShowDonkeyLocked"));		
		MessageManager.RegisterListener(new Listener(MessageID.PopupMessageCharacterDownloading, base.gameObject, "ShowCharacterDownloading"));
		MessageManager.RegisterListener( new Listener( MessageID.PurchaseCompleteEvent, base.gameObject, "Dismiss" ) );
	}

	/// <summary>
	/// Deactivates every child and destroys the created instances, so the next show builds a new
	/// one from its prefab.
	/// </summary>
	void SetAllInactive() {
		for (int i = 0; i < allPopups.transform.childCount; i++) {
			Transform t = allPopups.transform.GetChild(i);
			NGUITools.SetActive(t.gameObject, false);
		}
		allPopups.GetComponent<Collider>().enabled = false;

		if (donkeyUnlockPopup != null) {
			Destroy(donkeyUnlockPopup);
		}
		if (pussUnlockPopup != null) {
			Destroy(pussUnlockPopup);
		}
	}

	public void Dismiss(){
		// Cancels any pending auto-dismiss so it cannot fire again after a manual close.
		CancelInvoke("Dismiss");
		allPopups.GetComponent<Collider>().enabled = false;
		tweenPopup.PlayReverse();
		// The first PlayReverse sets the tween direction, ResetToBeginning rewinds to the start of
		// that direction, and the second call plays the whole fade from there.
		tweenPopup.ResetToBeginning();
		tweenPopup.PlayReverse();
		// Uses the same message ID this box listens on, but ShowDonkeyLocked acts only on
		// "ShowPopUp", so this close message does not reopen it.
		MessageManager.SendToListeners(new Message(base.gameObject, MessageID.PopupMessageCharacterLocked, "ClosePopUp"));
	}

	void ShowDonkeyLocked(Message msg){
		if (msg.MessageValue == "ShowPopUp"){
			// Benjamin and Lily each have their own prefab; any other character type logs an error
			// and shows nothing.
			if (GameModule.CurrentCharacter.GetCharacterType() == CharacterType.Benjamin) {
				if (donkeyUnlockPopup == null) {
					donkeyUnlockPopup = NGUITools.AddChild(allPopups.gameObject, donkeyUnlockPopupPrefab);
				}
				ShowPopup(donkeyUnlockPopup, false);
			} else if (GameModule.CurrentCharacter.GetCharacterType() == CharacterType.Lily) {
				if (pussUnlockPopup == null) {
					pussUnlockPopup = NGUITools.AddChild(allPopups.gameObject, pussUnlockPopupPrefab);
				}
				ShowPopup(pussUnlockPopup, false);
			} else {
				DebugLog.Error("Character type not handled", DebugType.Game);
			}
		}
	}

	void PlayDonkeySoundBite(){
		if(Time.time > nextPlayTime){
			nextPlayTime = Time.time + 2.5f;	// estimated length of voice sound
		}
	}

	void ShowCharacterDownloading(Message message) {
	}

	void ShowPopup(GameObject go, bool autoDismiss){
		NGUITools.SetActive(go, true);
		tweenPopup.PlayForward();
		tweenPopup.ResetToBeginning();
		tweenPopup.PlayForward();
		allPopups.GetComponent<Collider>().enabled = true;
		
		if(autoDismiss){
			// Auto-dismisses after five seconds; the only call in this class passes false.
			Invoke( "Dismiss" , 5.0f);
		}
	}

	public void OnFinishTween() {
		// Called after either fade direction; only a fully faded-out state tears the popups down,
		// so the end of a fade-in leaves them visible.
		if (popupsAlpha.alpha == 0) {
			SetAllInactive();
		}
	}

	public void OnPurchaseDonkeyUnlockEarly() {
		OnPurchaseCharacterUnlockEarly("Character.Donkey");
	}

	public void OnPurchasePussUnlockEarly() {
		OnPurchaseCharacterUnlockEarly("Character.Puss");
	}

	void OnPurchaseCharacterUnlockEarly(string unlockCharacter) {
		// Closes the popup before the purchase runs. A gold or gem shortfall broadcasts the reason
		// and opens the currency prompt with the item's cost; other results get no further
		// handling here.
		Dismiss();
		Player.PurchaseResult result = Player.Instance.PurchaseUnlockItemEarly(unlockCharacter);
		BaseItem shopItem = Player.Instance.GetUnlockItem(unlockCharacter);

		if (result == Player.PurchaseResult.FailNotEnoughGold) {
			MessageManager.SendToListeners(new Message(base.gameObject, MessageID.PopupMessageCharacterLocked, "NoGold"));
			ScreenManager.Instance.ShowPromptIAPOverlay(CurrencyTypes.Gold, shopItem.purchaseCost);
		} else if (result == Player.PurchaseResult.FailNotEnoughGems) {
			MessageManager.SendToListeners(new Message(base.gameObject, MessageID.PopupMessageCharacterLocked, "NoGems"));
			ScreenManager.Instance.ShowPromptIAPOverlay(CurrencyTypes.Gems, shopItem.purchaseCost);
		}
	}

	void Update(){
	 	// Escape also covers the Android back button; Dismiss runs on every release, even when no
	 	// popup is showing.
	 	if (Input.GetKeyUp (KeyCode.Escape)){
			Dismiss();
		}
	}
}
