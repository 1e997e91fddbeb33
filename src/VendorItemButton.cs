/*
 * Shows one vendor item as a store button and carries out its purchase. SetGameItem stores the
 * item and vendor and fills the icon, labels, colours and price. It runs again on the biller-ready
 * message and at the end of each tap that gets past the tutorial check, so the button follows the
 * item's latest state. ShowTutorialOverlay and OnPurchase share TutorialFadeOut: while it is
 * active during a tutorial, taps are ignored.
 */
using UnityEngine;

public class VendorItemButton : MonoBehaviour {
    
    public UISprite itemIcon;
    public UILabel itemName;
    public UILabel itemDescription;
	public UISprite shopBackSprite;
	public PriceWidget priceWidget;
    public GameObject TutorialFadeOut;
    public Color defaultFontColor;
    public GameObject signPost;

    private BaseItem item;
    private Vendor vendor;

    void Awake()
    {
        MessageManager.RegisterListener(new Listener(MessageID.OnUniBillerReadyCallback, this.gameObject, "OnUniBillerReadyCallback"));
    }

    public void SetGameItem(BaseItem gameItem, Vendor setVendor)
    {
        item = gameItem;        
        vendor = setVendor;

        itemIcon.atlas = item.iconAtlas;
        itemIcon.spriteName = item.iconName;
        itemName.text = item.Name.ToUpper();
        itemDescription.text = item.Description;
		shopBackSprite.spriteName = vendor.vendorBackSpriteName;

        // White means no custom colour, and food always gets defaultFontColor: a non-food item
        // with a red primary colour gets a red name, while a food item with the same colour gets
        // the default.
        if (item.primaryColour != Color.white
            && !item.IsFood)
        {
            itemName.color = item.primaryColour;
        }
        else
        {
            itemName.color = defaultFontColor;
        }

        if (item.secondaryColour != Color.white 
            && !item.IsFood)
        {
            itemDescription.color = item.secondaryColour;
        }
        else
        {
            itemDescription.color = defaultFontColor;
        }

		priceWidget.SetGameItem(gameItem);
		priceWidget.transform.localScale = Vector3.one;
        // Hiding the fade-out lets OnPurchase accept taps after any refresh.
        NGUITools.SetActive(TutorialFadeOut, false);

    }

    void OnUniBillerReadyCallback()
    {
        // Nothing is redrawn until SetGameItem has supplied an item and vendor.
        if(item != null)
        {
            SetGameItem(item, vendor);
        }
    }

    void OnDestroy()
    {
        // Removes every listener of this object, including the one registered in Awake.
        MessageManager.UnregisterListeners(this.gameObject);
    }

    void OnEnable()
    {  
        // The signpost is set only here, so a button enabled before it has an item keeps its old
        // signpost until it is enabled again.
        if (item == null || SignPostManager.Instance == null)
        {
            return;
        }

        if (SignPostManager.Instance.IsItemNewUnlock(item) && (vendor.vendorType != VendorType.WishShop))
        {
            signPost.SetActive(true);
        }
        else
        {
            signPost.SetActive(false);
        }
    }

    public BaseItem GetGameItem()
	{
		return item;
	}

    public void ShowTutorialOverlay(bool show)
    {
        if(show)
        {
            // ShowHand runs half a second later while the fade-out hides at once, so this button
            // takes taps while others whose fade-out is active ignore them.
            Invoke("ShowHand",0.5f);
        }

        NGUITools.SetActive(TutorialFadeOut, !show);
    }

    void ShowHand()
    {
        Vector3 handLocation = priceWidget.transform.position;
        UIWidget.Pivot relativeTutorialPivot = UIWidget.Pivot.TopRight;
        HandAnimationType handAnimType = HandAnimationType.PointingTopRight;

        ScreenManager.Instance.ShowTutorialGuideOverlay(handLocation, relativeTutorialPivot, handAnimType,0,Vector3.zero);
    }

    public void OnPurchase()
    {
        if(TutorialManager.Instance != null && 
            TutorialManager.Instance.IsPlayingTutorial == true &&
            NGUITools.GetActive(TutorialFadeOut) == true)
        {
            return;
        }

		if (item != null)
		{
            if (item.isInAppPurchase)
            {
                // The click is tracked before the level check, so attempts that fail below are
                // counted too.
                MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.IAPsDidClickPurchase, item.descriptionStrID);

                // The purchase needs the player's level at or above unlockLevel and the item not
                // marked coming soon; otherwise only the failure sound plays.
                if (Player.Instance.Level >= item.unlockLevel && !item.comingSoon)
                {
                    InAppPurchaseManager.Instance.InitiatePurchase(item);
                }
                else
                {
                    Player.Instance.PlayPuchaseFailAudio();
                }
            }
            else if(item.purchaseAction == PurchaseAction.PlayGemRewardVideo)
            {
                // If no ad can be shown for this location, the tap does nothing.
                if(AdManager.Instance.CanDisplayAd(AdvertLocation.ShopScreenGem) == true)
                {
                    ScreenManager.Instance.ShowPromptWatchVideo(CurrencyTypes.Gems);
                }
            }
            else if(item.purchaseAction == PurchaseAction.PlayGoldRewardVideo)
            {
                if(AdManager.Instance.CanDisplayAd(AdvertLocation.ShopScreenGold) == true)
                {
                    ScreenManager.Instance.ShowPromptWatchVideo(CurrencyTypes.Gold);
                }
            }
            else if(item.purchaseAction == PurchaseAction.LikeUsOnFacebook)
            {
                
                    // Only the first like is acted on; the store screen then updates this item.
                    if (Player.Instance.HasLikedOnFacebook == false)
                    {
                        Player.Instance.LikeUsOnFacebook();
                        NGUITools.FindInParents<StoreScreen>(gameObject).SetLikeUsOnFacebookItem(item);
                    }
                    
            }
            else
            {
				
                Player.PurchaseResult result = Player.Instance.PurchaseItem(item, false);
				
                // Results are checked separately: too little gold opens a gold prompt with the
                // item's cost, and too few gems goes to the gem store.
                if (result == Player.PurchaseResult.FailNotEnoughGold)
                {
                    ScreenManager.Instance.ShowPromptIAPOverlay(CurrencyTypes.Gold,item.purchaseCost);
                }

                if(result == Player.PurchaseResult.FailNotEnoughGems)
                {
                    ScreenManager.Instance.GoToBuyGems();
                }

                if (result == Player.PurchaseResult.Success)
                {
                    // Put in effects after successfull purchase

                    if (item.IsFood || item.itemType == BaseItem.ItemType.Potions)
                    {
                        VendorItemDrop vendorDrop = NGUITools.FindInParents<VendorMenu>(gameObject).GetVendorItemDrop();
						if (vendorDrop != null)
						{
							StartCoroutine(vendorDrop.SetItem(itemIcon));
						}
                    }

                    if (item.rewardGold > 0)
                    {
                        NGUITools.FindInParents<StoreScreen>(gameObject).ShowPurchaseConfirmation(item);
                    }

                    // The price pops from 1.1 back to normal size over 0.2 seconds.
                    priceWidget.transform.localScale = Vector3.one * 1.1f;
                    TweenScale tweenScale = TweenScale.Begin(priceWidget.gameObject, 0.2f, Vector3.one);
                    tweenScale.method = UITweener.Method.BounceIn;

                }

				Debug.Log("PurchaseResult  : " + result);
            }
		}

        // Each tap past the tutorial check ends by applying the item to the display again.
        SetGameItem(item,vendor);
        

    }
}
