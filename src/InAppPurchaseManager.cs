/*
 * Coordinates in-app purchases on top of the Unibiller library. Awake creates the feedback panel,
 * the in-progress dialog and the not-ready dialog as hidden children of the UI root, then
 * subscribes to the biller's purchase and restore events. InitiatePurchase records the current
 * item and opens a dialog. The biller's callbacks then show localized feedback and, on a completed
 * purchase or a restore, grant the content through UnlockItem. A first-run message starts a
 * restore that unlocks items without showing the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelteTix;
using Object = UnityEngine.Object;

public class InAppPurchaseManager : Singleton<InAppPurchaseManager> 
{
	#region Inspector Data
	public GameObject inAppPurchaseFeedbackPrefab;
	
	public GameObject IAPInProgressPrefab;
	public GameObject IAPNotReadyPrefab;
	
	/// <summary>
	/// These strings are localization keys passed to Localization.Get, not display text.
	/// </summary>
	public string purchaseCompleteTitleStrID 	= "IAP_PURCHASE_COMPLETE_TITLE";
	public string purchaseCompleteBodyStrID		= "IAP_PURCHASE_COMPLETE_DESCRIPION";
	
	public string purchaseCancelledTitleStrID 	= "IAP_PURCHASE_CANCELLED_BY_USER_TITLE";
	public string purchaseCancelledBodyStrID	= "IAP_PURCHASE_CANCELLED_BY_USER_DESCRIPION";
	
	public string purchaseFailedTitleStrID 		= "IAP_PURCHASE_FAILED_TITLE";
	public string purchaseFailedBodyStrID		= "IAP_PURCHASE_FAILED_DESCRIPION";
	
	public string transactionsRestoredTitleStrID= "IAP_TRANSACTIONS_RESTORED_TITLE";
	public string transactionsRestoredSuccessBodyStrID= "IAP_TRANSACTIONS_RESTORED_DESCRIPION_SUCCESS";
	public string transactionsRestoredFailBodyStrID= "IAP_TRANSACTIONS_RESTORED_DESCRIPION_FAIL";
	public string transactionsRestoredNoPurchasesBoughtBodyStrID= "IAP_TRANSACTIONS_RESTORED_DESCRIPION_NO_PURCHASES";
	
	public string purchaseRefundedTitleStrID 	= "IAP_PURCHASE_REFUNDED_TITLE";
	public string purchaseRefundedBodyStrID		= "IAP_PURCHASE_REFUNDED_DESCRIPION";

	#endregion
	
	private GameObject 				uiRoot;
	private InAppPurchaseFeedback 	inAppPurchaseFeedback;

	private GameObject				IAPInProgressModalDialog;
	private GameObject				IAPNotReadyModalDialog;
	
	/// <summary>
	/// Set by InitiatePurchase and read by every feedback call, so even the cancel and fail panels
	/// show the item most recently initiated.
	/// </summary>
	private BaseItem				currentItem;
	private List<BaseItem>		restoredItems = new List<BaseItem>();

	/// <summary>
	/// Set by OnFirstRunOfGame and cleared by the next restore callback, which then skips the
	/// on-screen result once.
	/// </summary>
	private bool restoringTransactionsOnFirstRun;

	/// <summary>
	/// Prefix removed from store product IDs before they are matched against the short names in
	/// UnlockItem and IsAlreadyUnlocked.
	/// </summary>
	private string bundleID = "com.bratelix.pocketshrek.";

	public static InAppPurchaseManager Instance
	{
		get
		{
			return (InAppPurchaseManager)mInstance;
		}
		set
		{
			mInstance = value;
		}
	}

	//checks to see if the UI is busy doing anything. 
	public bool IsBusy()
	{
		// Requires Awake to have created all three panels; returns true while any of them is
		// active.
		return inAppPurchaseFeedback.gameObject.activeSelf || IAPInProgressModalDialog.activeSelf || IAPNotReadyModalDialog.activeSelf;
	}

	private void Awake() 
	{
		// All three panels are parented to the scene object named exactly "UI Root".
		uiRoot	= GameObject.Find("UI Root");
		
		//Add the IAP Feedback
		GameObject iapFeedbackObject	= NGUITools.AddChild( uiRoot, inAppPurchaseFeedbackPrefab );
				   NGUITools.SetActive( iapFeedbackObject, false );
		
		inAppPurchaseFeedback			= iapFeedbackObject.GetComponent<InAppPurchaseFeedback>() as InAppPurchaseFeedback;		
		
		//Add the in progress prefab
		IAPInProgressModalDialog 		= NGUITools.AddChild( uiRoot, IAPInProgressPrefab );		
			NGUITools.SetActive( IAPInProgressModalDialog, false );
		
		IAPNotReadyModalDialog	 		= NGUITools.AddChild( uiRoot, IAPNotReadyPrefab );
			NGUITools.SetActive( IAPNotReadyModalDialog, false );

		//Register for the events
		Unibiller.onPurchaseCompleteEvent	+= OnPuchaseCompleteEvent;
		Unibiller.onPurchaseCancelled	    += OnPurchaseCancelled;
		Unibiller.onPurchaseFailed		    += OnPurchaseFailed;
		Unibiller.onPurchaseRefunded        += OnPurchaseRefunded;
		Unibiller.onTransactionsRestored    += OnTransactionRestored;
		
		MessageManager.RegisterListener( new Listener( MessageID.FirstRunOfGame, 		gameObject, "OnFirstRunOfGame" ) );
		MessageManager.RegisterListener( new Listener( MessageID.PurchaseInitiated, 	gameObject, "PurchaseInitiated" ) );
	}
	
	public BaseItem CurrentItem
	{
		get
		{
			return this.currentItem;
		}
	}
	
	public bool InitiatePurchase(BaseItem item)
	{
		DebugLog.Info("InitiatePurchase:" + item.Description, DebugType.IAP);
		currentItem = item;
	
		if(!Unibiller.Initialised)
		{
			DebugLog.Info("InitiatePurchase: Unibiller not intialised. Displaying Not Ready Dialog", DebugType.IAP);
			// Returns false without starting a purchase; the not-ready dialog polls the biller and
			// closes itself once it is ready.
			NGUITools.SetActive( IAPNotReadyModalDialog, true );
			
			return false;
		}
		
		// A non-consumable the player already owns returns false silently, with no dialog or
		// feedback.
		if(HasAlreadyPurchasedNonConsumable(item.InAppPurchaseItem))
		{	
			return false;
		}
		
		NGUITools.SetActive( IAPInProgressModalDialog, true );
		// The in-progress dialog stays up until a biller callback reaches
		// SetInAppPurchaseFeedback, which hides it.
		Unibiller.initiatePurchase( item.InAppPurchaseItem , string.Empty );
		
		return true;
	}
	
	public void OnPuchaseCompleteEvent( PurchaseEvent purchaseEvent )
	{
		SetInAppPurchaseFeedback( purchaseCompleteTitleStrID, purchaseCompleteBodyStrID, true );
		PurchasableItem item = purchaseEvent.PurchasedItem;
		
		UnlockItem(item);
		
		MetricsManager.Instance.TrackEventIAP(item);
		
		Player.Instance.PlayPuchaseSuccessAudio();		
		
		MessageManager.SendToListeners( new Message(gameObject, MessageID.PurchaseCompleteEvent) );
		// Both messages go out after UnlockItem has already changed player state.
		MessageManager.SendToListeners( new Message(gameObject, MessageID.HardSave) );
	}
	
	private void SetInAppPurchaseFeedback( string localizeStringTitle, string localizeStringBody, bool success )
	{
		// Complete, cancel, fail and refund all pass through here. It logs a metric with the title
		// and body keys joined by a colon, then hides the in-progress dialog.
		MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.IAPsPurchaseFeedback, localizeStringTitle + ":" + localizeStringBody);
		
		inAppPurchaseFeedback.SetPurchaseItem( currentItem, success );
		
		inAppPurchaseFeedback.title.text = Localization.Get( localizeStringTitle ).ToUpper();
		inAppPurchaseFeedback.messageBody.text = Localization.Get( localizeStringBody );
		NGUITools.SetActive(inAppPurchaseFeedback.gameObject, true );
		NGUITools.SetActive(IAPInProgressModalDialog, false );
	}
	
	public void OnPurchaseCancelled(PurchasableItem item)
	{
		SetInAppPurchaseFeedback( purchaseCancelledTitleStrID, purchaseCancelledBodyStrID, false );
	}
	
	public void OnPurchaseFailed(PurchasableItem item)
	{
		Player.Instance.PlayPuchaseFailAudio();
		SetInAppPurchaseFeedback( purchaseFailedTitleStrID, purchaseFailedBodyStrID, false );
	}
	
	public void OnPurchaseRefunded(PurchasableItem item)
	{
		SetInAppPurchaseFeedback( purchaseRefundedTitleStrID, purchaseRefundedBodyStrID, false );
	}
	
	public void OnTransactionRestored(bool restored)
	{
		bool isFirstRun = false;
		
		// Any restore callback that arrives while the flag is set consumes it, so only one restore
		// result is handled silently.
		if( restoringTransactionsOnFirstRun )
		{
			isFirstRun = true;
			restoringTransactionsOnFirstRun = false;
		}
		
		inAppPurchaseFeedback.title.text = Localization.Get( transactionsRestoredTitleStrID ).ToUpper();
		
		// A failed restore outside first run only replaces the body text and returns; a failed
		// first-run restore changes nothing beyond the title.
		if( !isFirstRun && !restored)
		{
			inAppPurchaseFeedback.messageBody.text = Localization.Get( transactionsRestoredFailBodyStrID );

			return;
		}

		bool purchasesRestored = false;
			 
		if(restored)
		{
			restoredItems.Clear();
			
			// Only non-consumables are scanned. Each one with a purchase count above zero is
			// unlocked, and the game item whose inAppPurchaseID matches is added to the restored
			// list.
			PurchasableItem[] purchaseItems = Unibiller.AllNonConsumablePurchasableItems;

			foreach(PurchasableItem item in purchaseItems )
			{
				if(Unibiller.GetPurchaseCount(item) > 0)
				{
					purchasesRestored = true;
					
					UnlockItem(item);
					
					restoredItems.Add( GameItemDatabase.GetItemsByType( BaseItem.ItemType.IAPurchase ).Find(x => x.inAppPurchaseID == item.Id ) );
					inAppPurchaseFeedback.SetRestoredItems( restoredItems );
				}
			}
		}
		
		// On first run the restored items are unlocked, but the panel is neither filled nor shown.
		if( !isFirstRun )
		{
			if( purchasesRestored )
			{
				inAppPurchaseFeedback.messageBody.text = Localization.Get( transactionsRestoredSuccessBodyStrID );
			}
			else
			{
				inAppPurchaseFeedback.messageBody.text = Localization.Get( transactionsRestoredNoPurchasesBoughtBodyStrID );
			}

			
			NGUITools.SetActive(inAppPurchaseFeedback.gameObject, true );
			
			inAppPurchaseFeedback.SetRestoredItems( restoredItems );
		}
	}

	public bool HasAlreadyPurchasedNonConsumable(PurchasableItem item)
	{
		if( (Unibiller.GetPurchaseCount( item ) > 0) && (item.PurchaseType == PurchaseType.NonConsumable) )
		{
			return true;
		}
		
		return false;
	}

	private void OnFirstRunOfGame()
	{
		restoringTransactionsOnFirstRun = true;
		
		Unibiller.restoreTransactions();
	}
	
	public void UnlockItem( PurchasableItem item )
	{
		// Every unlock, currency packs included, first turns off ads unless the device is flagged
		// as jailbroken.
		SetNoAds();
		
		string itemNoBundle = item.Id.Replace(bundleID, string.Empty);
		
		switch (itemNoBundle)
		{
			// Sale variants share a case with their base ID, so they grant the same content.
			case "unlockdonkey.sale75":
			case "unlockdonkey":
				Player.Instance.UnlockCharacter( CharacterType.Benjamin );
				break;
			
			case "unlockpuss.sale50":
			case "unlockpuss":						
				Player.Instance.UnlockCharacter( CharacterType.Lily );
				break;

			case "unlockbuddypack.sale50":
			case "unlockbuddypack":
				Player.Instance.UnlockCharacter( CharacterType.Benjamin );
				Player.Instance.UnlockCharacter( CharacterType.Lily );
				break;
			
			case "doublecoinrewardboost":
			case "boosterpack":
				Player.Instance.UnlockDoubleCoinReward();
				break;
						
			case "starterpack":
				Player.Instance.UnlockCharacter( CharacterType.Benjamin );
				HandleCurrencyPurchase(item);
				break;
			
			default:
			
				// Any ID not listed above counts as currency when it contains "gold." or "gems.";
				// anything else is only logged.
				if( itemNoBundle.Contains("gold.") || itemNoBundle.Contains("gems."))
				{
					HandleCurrencyPurchase(item);
				}
				else
				{
					Debug.LogError("Unhandled in app purchase: " + itemNoBundle);
				}
				
				break;
		}
	}
	
		
	public bool IsAlreadyUnlocked( PurchasableItem item )
	{
		string itemNoBundle = item.Id.Replace(bundleID, string.Empty);
		
		// Starter and buddy packs are checked before the purchase-type test, and the buddy pack
		// counts as unlocked when either of its two characters is available. Consumables fall
		// through to false.
		if( itemNoBundle == "starterpack" )
		{
			return Player.Instance.IsCharacterAvailable(CharacterType.Benjamin);			
		}
		else if( itemNoBundle == "unlockbuddypack" || itemNoBundle == "unlockbuddypack.sale50" )
		{
			return (Player.Instance.IsCharacterAvailable(CharacterType.Benjamin) || Player.Instance.IsCharacterAvailable(CharacterType.Lily) );
		}
		else if( item.PurchaseType == PurchaseType.NonConsumable )
		{
			switch (itemNoBundle)
			{
				case "unlockdonkey.sale75":
				case "unlockdonkey":
					return Player.Instance.IsCharacterAvailable(CharacterType.Benjamin);
				
				case "unlockpuss.sale50":
				case "unlockpuss":
					return Player.Instance.IsCharacterAvailable(CharacterType.Lily);
									
				case "doublecoinrewardboost":
				case "boosterpack":
					return Player.Instance.DoubleCoinReward;
				
				default:
				 	// Unknown non-consumables are logged and also report false.
				 	DebugLog.Error("Unhandled purchase type: " + itemNoBundle,DebugType.IAP);
					break;
				
			}
		}
				
		return false;
	}
	
	private void HandleCurrencyPurchase(PurchasableItem item)
	{
		// Non-consumables are rejected here, so the starter pack moves currency only when its
		// product is consumable.
		if(item.PurchaseType != PurchaseType.Consumable)
		{
			Debug.LogError("Unexpected purchase type");
			return;
		}
		
		// The biller's whole balance is moved into the player. With a Gold balance of 500, the
		// biller is debited 500 and AddGold receives 500, leaving the biller at zero so a later
		// purchase doesn't credit it again. The cast truncates any fraction.
		int goldBalance = (int)Unibiller.GetCurrencyBalance( "Gold" );

		if( goldBalance != 0)
		{
			Unibiller.DebitBalance("Gold", goldBalance);
			Player.Instance.AddGold(goldBalance, 1);
			
			Debug.Log("Processing gold purchase");
		}
	
		int gemBalance = (int)Unibiller.GetCurrencyBalance( "Gems" );
		
		if(gemBalance != 0)
		{
			Unibiller.DebitBalance("Gems", gemBalance);
			Player.Instance.AddGems(gemBalance);
		
			Debug.Log("Processing gems purchase");
		}
	}
	
	private void SetNoAds()
	{
		// On devices flagged as jailbroken, no-ads is skipped, but the purchased content is still
		// unlocked.
		if(!SystemModule.Instance.IsJailBrokenDevice)
		{
			Player.Instance.UnlockNoAd();
			ScreenManager.Instance.TurnOffAdvertising();
		}
	}
}
