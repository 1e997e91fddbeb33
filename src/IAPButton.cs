/*
 * Shows the store price for one in-app item and starts its purchase when clicked. The item is
 * looked up by ID in Start or through Set. The label is refreshed on enable and again when the
 * biller-ready message arrives, because store prices may not be loaded when the button first
 * appears.
 */
using UnityEngine;
using WelteTix;

public class IAPButton : MonoBehaviour {

	public string inAppPurchaseID;
	public UILabel costLabel;
	public UISprite waitingImage;
	
	private BaseItem item;
	
	private void Awake()
	{
		// The message system calls UpdateLabel by its name, so renaming that method breaks this
		// hookup.
		MessageManager.RegisterListener( new Listener(MessageID.OnUniBillerReadyCallback, gameObject, "UpdateLabel") );
	}
	
	private void Start()
	{
		if( !string.IsNullOrEmpty( inAppPurchaseID ) )
		{
			Set( inAppPurchaseID );
		}
	}
	
	public void Set( string inAppPurchaseID )
	{
		this.inAppPurchaseID = inAppPurchaseID;
		item = GameItemDatabase.FindItemByInAppPurchaseID( inAppPurchaseID );
		
		if( item != null )
		{		
			UpdateLabel();
		}
		else
		{
			DebugLog.Error( "Couldn't find in app purchase id: " + inAppPurchaseID, DebugType.UI);
		}
	}
	
	void OnDestroy()
	{
		// Removes every listener this object registered, so no message reaches the destroyed
		// button.
		MessageManager.UnregisterListeners( gameObject );
	}
	
	private void OnEnable()
	{
		UpdateLabel();
	}

	public void UpdateLabel()
	{
		if( item == null )
		{
			Set( inAppPurchaseID );
		}
		
		if(item.InAppPurchaseItem.priceInLocalCurrency == 1)
		{
			NGUITools.SetActive(waitingImage.gameObject, true);
			NGUITools.SetActive(costLabel.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(waitingImage.gameObject, false);
			NGUITools.SetActive(costLabel.gameObject, true);
			costLabel.text = item.InAppPurchaseItem.localizedPriceString;
		}
	}
	
	void OnClick()
	{
		MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.IAPsDidClickPurchase, item.descriptionStrID);
		
		// The purchase goes ahead only when the player's level reaches the item's unlock level and
		// the item isn't flagged coming soon; otherwise only the fail audio plays.
		if( ( Player.Instance.Level >= item.unlockLevel ) && !item.comingSoon)
		{
			InAppPurchaseManager.Instance.InitiatePurchase( item );
		}
		else
		{
			DebugLog.Warning("IAP - Couldn't purchase item, flagged as coming soon or user level is not high enough", DebugType.Game);
			Player.Instance.PlayPuchaseFailAudio();
		}
	}
}
