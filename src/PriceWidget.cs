using UnityEngine;

/// <summary>
/// Used to display the buy price of an item, or whether it is currently locked by level, by profit, or ready to be bought
/// </summary>
public class PriceWidget : MonoBehaviour
{
    public enum DisplayMode
    {
        Gold, 		//!< Buyable with gold
        Gems, 		//!< Buyable with gems
        IAP, 		//!< Buyable as an IAP (either through a store or dev mode)
        Locked, 	//!< Locked by Level
        Purchased,	//!< Purchased
        ComingSoon,	//!< Coming soon
        Free,       //!< Free
        FreeGems,   //!< Free Gems for watching a video
        FreeGold,   //!< Free Gold for watching a video
        PurchaseCooldown, //!Cooldown timer before being able to purchase
        FacebookLike, //!< Gold for liking on facebook
    }

    //Display elements
    public GameObject costWidget;			//!< 3d board model
    public GameObject inAppPurchaseWidget;	//!< Displayed when item is an in app purchase
    public GameObject lockedWidget;			//!< Displayed when item is locked (either by level or str)
    public GameObject freeWidget;			//!< Displayed when button is for free in context
    public GameObject purchasedWidget;		//!< Displayed when item has already been purchased
    public GameObject buyButton;			//!< buy button (will not appear if purchased)
    public GameObject comingSoon;			//!< DLC items could have this flag
    public GameObject freeGems;             //!< Free gems button
    public GameObject freeGold;             //!< Free gold button
    public GameObject purchaseCooldown;		//!< Purchase cooldown label & icons
	public GameObject facebookButton;       //!< Button to Facebook on Facebook Panel
  
    public UILabel costLabel;				//!< label that displays the buy cost for the item
    public UILabel inAppPurchaseCostLabel;	//!< label that displays the buy cost for the item (is seperate because of localisation)
	public GameObject iapNoInternetConnection;  //!< Used to show the "No Internet" text on IAPs
    public UILabel lockedLevelLabel;		//!< label to display the level to unlock, or the str
    public UISprite gemIcon;				//!< buy icon for gems
    public UISprite goldIcon;				//!< buy icon for gold
    public UISprite handIcon;				//!< help for new users
    #region Public Methods

    /// <summary>
    /// Updates the button to the current game item's status.
    /// </summary>
    /// <param name="item">Base item. Either a Brush or a Colour item.</param>
    public void SetGameItem(BaseItem item)
    {
        // The checks run in priority order: coming soon, then locked, IAP, the reward-video and
        // Facebook actions, already owned, and finally a currency price. The first match decides
        // the mode.
        if(item.comingSoon)
        {
            SetDisplayMode(DisplayMode.ComingSoon);
        }
        else if(item.Locked == true)                    // It's locked, so tell the button not to display the buy price
        {
            SetDisplayMode(DisplayMode.Locked);
        }
        else if(item.isInAppPurchase)                   // is an in app purchase
        {
            SetDisplayMode(DisplayMode.IAP);

            // Falls back to the numeric local price when the store gives no formatted string.
            string iapCost = item.InAppPurchaseItem.localizedPriceString;
            if(string.IsNullOrEmpty(iapCost))
				iapCost = item.InAppPurchaseItem.priceInLocalCurrency.ToString() ;

			// A price string of exactly "1" shows the no-internet text instead of the price label.
			var iapReady = iapCost != "1";
			NGUITools.SetActive(inAppPurchaseCostLabel.gameObject, iapReady);
			NGUITools.SetActive(iapNoInternetConnection, !iapReady);
	
            inAppPurchaseCostLabel.text = iapCost;

        }
        else if (item.purchaseAction == PurchaseAction.PlayGemRewardVideo)
        {
            SetDisplayMode(DisplayMode.FreeGems);
        }
        else if (item.purchaseAction == PurchaseAction.PlayGoldRewardVideo)
        {
            SetDisplayMode(DisplayMode.FreeGold);
        }
        else if(item.purchaseAction == PurchaseAction.LikeUsOnFacebook)
        {
            SetDisplayMode(DisplayMode.FacebookLike);
        }
        else if(item.IsConsumable == false && Player.Instance.HasItem(item))	// It's already purchased, so tell the button not to display the buy price
        {
            SetDisplayMode(DisplayMode.Purchased);
        }
        else
        {
            //Check for purchase cooldown for speciality items like the Tutorial one
            if(item.HasPurchaseCooldown)
            {
                //item is still under cooldown
                if(item.PurchaseCooldownTime.TotalSeconds > 0)
                {
                    SetDisplayMode(DisplayMode.PurchaseCooldown);
                    return;
                }
            }

            //If gold does stuff
            if(item.purchaseCurrency == CurrencyTypes.Gold)
            {
                SetDisplayMode(DisplayMode.Gold);
            }
            //Else if gems does other stuff
            else if(item.purchaseCurrency == CurrencyTypes.Gems)
            {
                SetDisplayMode(DisplayMode.Gems);
            }
			
            // A discount only turns the button to Free when the discounted cost is exactly 0.
            // Otherwise the label shows the full purchaseCost, not the discounted one.
            bool isDiscounted = Player.Instance.IsDiscounted(item);
            int discountedPrice = Player.Instance.GetDiscountedPurchaseCost(item);
            if (isDiscounted && discountedPrice == 0)
            {
                SetDisplayMode(DisplayMode.Free);
            }
            else
            {
                costLabel.text = item.purchaseCost.ToString();
            }
        }

        //Update the labels
        lockedLevelLabel.text = item.comingSoon ? string.Empty : item.unlockLevel.ToString();
    }
#endregion

    /// <summary>
    /// Enables & Disables the appropriate labels
    /// </summary>
    /// <param name="displayMode"></param>
    private void SetDisplayMode(DisplayMode displayMode)
    {
        // Each widget is switched on only for its own mode, so every call leaves exactly one state
        // visible. The buy button is the exception.
        NGUITools.SetActive(costWidget, displayMode == DisplayMode.Gold || displayMode == DisplayMode.Gems);
        NGUITools.SetActive(lockedWidget, displayMode == DisplayMode.Locked);
        NGUITools.SetActive(inAppPurchaseWidget, displayMode == DisplayMode.IAP);
        NGUITools.SetActive(freeWidget, displayMode == DisplayMode.Free);
        NGUITools.SetActive(comingSoon, displayMode == DisplayMode.ComingSoon);
        NGUITools.SetActive(purchasedWidget, displayMode == DisplayMode.Purchased);
        NGUITools.SetActive(gemIcon.gameObject, displayMode == DisplayMode.Gems);
        NGUITools.SetActive(goldIcon.gameObject, displayMode == DisplayMode.Gold);
        NGUITools.SetActive(freeGems, displayMode == DisplayMode.FreeGems);
        NGUITools.SetActive(freeGold, displayMode == DisplayMode.FreeGold);
        NGUITools.SetActive(purchaseCooldown, displayMode == DisplayMode.PurchaseCooldown);
        NGUITools.SetActive(facebookButton, displayMode == DisplayMode.FacebookLike);
        // The buy button stays visible even in the Locked, ComingSoon and Cooldown modes.
        NGUITools.SetActive(buyButton, displayMode != DisplayMode.Purchased && displayMode != DisplayMode.FacebookLike);   //buy button appears everywhere but when the brush/colouring is purchased or it is setup to be a facebook like item
    }

    /// <summary>
    /// Shows or hides the hand hint for new users. It does not depend on the display mode.
    /// </summary>
    public void ShowTutorialGuide(bool show)
    {
        NGUITools.SetActive(handIcon.gameObject, show);
    }
}
