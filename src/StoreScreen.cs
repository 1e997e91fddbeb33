/*
 * Store screen that switches between a main menu of vendor buttons and a single vendor's item
 * list. The value in setupData selects the view: below 1 opens the main menu, and any other value
 * is cast to VendorType to open that vendor. StoreScreenState keeps the open vendor in its data
 * and has a returnToPreviousScreen flag that makes SetMainMenu go back instead of showing the main
 * menu. A static per-vendor list of allowed item ids is appended by AddItemsToAllowedFiter and
 * cleared whenever the main menu is fully entered. Other members handle tutorial overlays, the
 * Facebook-like reward and a purchase confirmation flyup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreScreenState : ScreenState
{
	public bool returnToPreviousScreen;
	/// <summary>
	/// Allowed item ids per vendor, kept in this state object and separate from the static
	/// dictionary on StoreScreen.
	/// </summary>
	public Dictionary<VendorType, List<int>> itemFilterDict = new Dictionary<VendorType, List<int>>();

	public StoreScreenState(int data) : base(data,false)
	{
		itemFilterDict = new Dictionary<VendorType, List<int>>();
		// New states never redirect back. The flag must be set after construction.
		returnToPreviousScreen = false;
	}


	/// <summary>
	/// The dictionary and the per-vendor list are created lazily, and ids are appended with
	/// duplicates kept. Example: adding [1,2] then [2,3] for one vendor gives [1,2,2,3].
	/// </summary>
	public void AddItemsToAllowedFiter(VendorType vT, List<int> allowedItems)
	{
		if(itemFilterDict == null)
		{
			itemFilterDict = new Dictionary<VendorType, List<int>>();
		}
		if(!itemFilterDict.ContainsKey(vT))
		{
			itemFilterDict.Add(vT,new List<int>());
		}
		itemFilterDict[vT].AddRange(allowedItems);
		
	}

	/// <summary>
	/// Non-store states are never equal. Store states defer to the base comparison, and this
	/// override compares neither the filter nor the flag.
	/// </summary>
	public override bool Equals(ScreenState other)
	{
		if(other == null) return false;

		StoreScreenState otherStoreState = other as StoreScreenState;
		if(otherStoreState == null)
		{
			return false;
		}

		return base.Equals(otherStoreState);
	}


}

public class StoreScreen : ScreenBase
{
	#region Settings
	public GameObject mainMenu;
	public UIScrollView mainMenuScrollView;
	public VendorMenu vendorMenu;
	public UISprite CloseButton;
    public GameObject TutorialFadeOut;
	private VendorButton[] ShopButtons;
	/// <summary>
	/// Static, so it is shared by every StoreScreen instance and survives screen changes until
	/// cleared.
	/// </summary>
	public static Dictionary<VendorType, List<int>> itemFilterDict = new Dictionary<VendorType, List<int>>();
		
	public override void Awake()
	{
		base.Awake();
		// The Facebook return message is registered in Awake and removed for this object in
		// OnDestroy.
		MessageManager.RegisterListener(MessageID.OnReturnedFromFBLike, gameObject, "OnReturnedFromFBLike");
	}

	private void OnDestroy()
	{
		MessageManager.UnregisterListeners(gameObject);
	}

    public override void OnTransitionIn()
    {
        // During a tutorial the guide overlay is hidden before the base transition runs.
        if(TutorialManager.Instance != null && TutorialManager.Instance.IsPlayingTutorial)
        {
            ScreenManager.Instance.HideTutorialGuideOverlay(false);
        }
        base.OnTransitionIn();
    }

    public override void OnTransitionOut()
    {
        if(TutorialManager.Instance != null && TutorialManager.Instance.IsPlayingTutorial)
        {
            ScreenManager.Instance.HideTutorialGuideOverlay(true);
            ScreenManager.Instance.HideTutorialInfoOverlay(true);
        }
        base.OnTransitionOut();
    }   

	public override void WarmUp()
	{
		base.WarmUp();
		// Vendor table items are preallocated during warm-up rather than on first open.
		vendorMenu.PreAllocatePoolTableItems();
	}

	private void OnEnable()
	{
		// A setupData of 0 or below opens the main menu. Any value of 1 or more is treated as a
		// VendorType.
		if(setupData < 1)
		{
			SetMainMenu();
		}else{
			Vendor vendorObj = GameModule.Instance.Vendors.GetVendor((VendorType)setupData);
			SetVendorMenu(vendorObj);
		}
        // Scrolling is enabled here only outside the tutorial. During the tutorial,
        // SetTutorialState controls it.
        if(TutorialManager.Instance == null ||  !TutorialManager.Instance.IsPlayingTutorial)
        {
            mainMenuScrollView.enabled = true;
        }

	}
	#endregion

	#region setup callbacks
	private bool HasToGoBackPreviousScreen()
	{
		// GetSetupState turns screenState into a StoreScreenState, creating one if needed, so the
		// following cast succeeds.
		if(GetSetupState() != null)
		{
			StoreScreenState storeState = screenState as StoreScreenState;
			if(storeState != null)
			{
				if(storeState.returnToPreviousScreen)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Stores the open vendor in the state's data, so the state records which menu is showing.
	/// </summary>
	private void SetCurrentVendorScreenData(VendorType vendorT)
	{
		if(GetSetupState() != null)
		{
			StoreScreenState storeState = screenState as StoreScreenState;
			if(storeState != null)
			{
				storeState.data = (int)vendorT;
			}
		}
	}

	public void SetMainMenu()
	{
		// A pending redirect returns before any other step, including the filter clear.
		if(HasToGoBackPreviousScreen())
		{
			ScreenManager.Instance.SetPreviousScreen();
			return;
		}
		SetCurrentVendorScreenData(VendorType.NotSet);
        bool tutorial = TutorialManager.Instance != null && TutorialManager.Instance.IsPlayingTutorial;
        NGUITools.SetActive(TutorialFadeOut, tutorial);
      
        // During the TapCloseButton or BuyItemInTheShop steps, the method returns before switching
        // menus. The vendor menu stays visible and the filters are kept.
        if(TutorialManager.Instance != null && TutorialManager.Instance.IsPlayingTutorial)
        {
            if (TutorialManager.Instance.LastTutorialOverlay == TutorialOverlayType.TapCloseButton ||
                TutorialManager.Instance.LastTutorialOverlay == TutorialOverlayType.BuyItemInTheShop)
            {
                return;
            }
        }
        NGUITools.SetActive(mainMenu, true);
		NGUITools.SetActive(vendorMenu.gameObject, false);

		// ShopButtons is filled only here. SetTutorialState and CenterOnShopButton index it, so
		// this line must run before they do.
		ShopButtons = mainMenu.GetComponentsInChildren<VendorButton>();

		MessageManager.SendToListeners(new Message(this.gameObject,MessageID.OnStoreMainMenuEntered));
		// Every complete entry into the main menu empties the static filter.
		if(itemFilterDict != null)
		{
			itemFilterDict.Clear();
		}

	}

	public void SetVendorMenu(Vendor vendor)
	{
		// A null vendor, for example an unknown setupData, leaves the screen unchanged.
		if(vendor != null)
		{
			SetCurrentVendorScreenData( vendor.vendorType );
			
			vendorMenu.SetCurrentVendor(vendor);
			NGUITools.SetActive(mainMenu, false);
			NGUITools.SetActive(vendorMenu.gameObject, true);
			MessageManager.SendToListeners(new Message(this.gameObject,MessageID.OnStoreVendorMenuEntered,(int)vendor.vendorType));
			// The active screen's setupData is set too, so OnEnable and the Facebook callback
			// reopen this vendor.
			ScreenManager.Instance.ActiveScreen.setupData = (int)vendor.vendorType;
		}

	}
	#endregion

	#region utility
	public void RestoreTransactions()
	{
		Unibiller.restoreTransactions();
	}

    public override void ShowTutorialGuideOverlay(TutorialOverlayType overlayType, int delay)
    {
        Debug.Log("StoreScreen.ShowTutorialGuideOverlay " + overlayType);
        Vector3 pos = Vector3.zero;
        UIWidget.Pivot pivot = UIWidget.Pivot.Top;
        HandAnimationType anim = HandAnimationType.Pulse;
        switch (overlayType)
        {          
           
            // Pauses the vendor list and its overlay, then points the hand at the close button.
            case TutorialOverlayType.TapCloseButton:
                if(NGUITools.GetActive(vendorMenu.gameObject))
                {
                    vendorMenu.HideTutorialOverlay();
                    vendorMenu.scrollView.enabled = false;
                }
                pos = CloseButton.gameObject.transform.position;
                pivot = UIWidget.Pivot.TopRight;
                anim = HandAnimationType.PointingTopRight;
                ScreenManager.Instance.ShowTutorialGuideOverlay(pos, pivot, anim, delay, Vector3.zero);
                break;
             // The vendor's own overlay replaces the guide overlay, and the list stops scrolling.
             case TutorialOverlayType.BuyItemInTheShop:
                ScreenManager.Instance.HideTutorialGuideOverlay(false);
                if(NGUITools.GetActive(vendorMenu.gameObject))
                {

                    vendorMenu.scrollView.enabled = false;
                    vendorMenu.ShowTutorialOverlay(23);

                }
                break;
             // Ending the tutorial step restores scrolling and removes both overlays.
             case TutorialOverlayType.None:
                if(NGUITools.GetActive(vendorMenu.gameObject))
                {
                    vendorMenu.scrollView.enabled = true;
                    vendorMenu.HideTutorialOverlay();

                }
                ScreenManager.Instance.HideTutorialGuideOverlay(false);
                break;
        }

        // The base handler runs after every case, including overlay types the switch does not
        // handle.
        base.ShowTutorialGuideOverlay(overlayType, delay);
    }

	public override void SetTutorialState(TutorialDisplayUI tutorialUI)
	{
		switch (tutorialUI) {
			case TutorialDisplayUI.SwampShop:

				// The coroutine centers the shop while scrolling is locked, so the user cannot
				// move the list away from it.
				StartCoroutine(CenterOnShopButton(VendorType.Swamp));
                mainMenuScrollView.enabled = false;
				break;
			case TutorialDisplayUI.All:
				// Unblocks every cached vendor button.
				for (int i = 0; i < ShopButtons.Length; i++) 
				{
					ShopButtons[i].BlockedForTutorial  = false;
				}

                mainMenuScrollView.enabled = true;
				
				break;
		}

		base.SetTutorialState(tutorialUI);
	}
	
	/// <summary>
	/// Waits until the end of the frame, then blocks every button except the target and moves the
	/// panel so the target sits at the panel origin. Example: a button at panel-local (300, -40)
	/// moves the panel to (-300, 40). An axis the scroll view cannot move on keeps the panel's
	/// current value.
	/// </summary>
	IEnumerator  CenterOnShopButton(VendorType shop)
	{
		yield return new WaitForEndOfFrame();

		for (int i = 0; i < ShopButtons.Length; i++) 
		{
			ShopButtons[i].BlockedForTutorial  = ShopButtons[i].vendorType != shop;
			
			if(ShopButtons[i].vendorType == shop)
			{
				UIPanel panel = mainMenuScrollView.GetComponent<UIPanel>();
				Vector3 targetpos = - panel.cachedTransform.InverseTransformPoint(ShopButtons[i].transform.position);
				if (!mainMenuScrollView.canMoveHorizontally) targetpos.x = panel.cachedTransform.localPosition.x;
				if (!mainMenuScrollView.canMoveVertically)   targetpos.y = panel.cachedTransform.localPosition.y;
                panel.cachedGameObject.transform.localPosition = targetpos;
				Debug.Log("Centering on swamp shop " + targetpos);
			}
		}
	}

	/// <summary>
	/// Static counterpart of the state method, with the same lazy creation and appending with
	/// duplicates.
	/// </summary>
	public static void AddItemsToAllowedFiter(VendorType vT, List<int> allowedItems)
	{
		if(StoreScreen.itemFilterDict == null)
		{
			StoreScreen.itemFilterDict = new Dictionary<VendorType, List<int>>();
		}
		if(!StoreScreen.itemFilterDict.ContainsKey(vT))
		{
			StoreScreen.itemFilterDict.Add(vT,new List<int>());
		}
		StoreScreen.itemFilterDict[vT].AddRange(allowedItems);

	}

	public static void ClearAllowedItemsFilter()
	{
		StoreScreen.itemFilterDict.Clear();
	}

	#endregion

	#region Screen Config

	/// <summary>
	/// Any state that is not a StoreScreenState is replaced by a fresh one with data 0, so callers
	/// can always cast the result.
	/// </summary>
	public override ScreenState GetSetupState()
	{
		//try cast state	
		screenState = screenState as StoreScreenState;
		if(screenState == null)
		{
			screenState = new StoreScreenState(0);
		}
		return screenState;
	}

	protected override void OnBackButtonPressed()
	{
		// From the main menu, back goes to the character screen. From a vendor, it goes through
		// SetMainMenu, which may redirect to the previous screen.
		if(mainMenu.activeSelf)
		{
			//is main store menu
			ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen);
		}else
		{
			//is vendor menu 
			SetMainMenu();
		}
	}
	#endregion

    #region update

	protected override void Update()
	{
        base.Update();
	}
    #endregion

	#region Fb Like stuff
	/// <summary>
	/// Set before the like flow starts and read when the return message arrives.
	/// </summary>
	BaseItem likeUsOnFacebookItem;
	public void SetLikeUsOnFacebookItem(BaseItem item)
	{
		likeUsOnFacebookItem = item;
	}
	private void OnReturnedFromFBLike()
	{
		// Gives the reward, shows the flyup, then reopens the vendor taken from setupData.
		if(likeUsOnFacebookItem != null)
		{
			likeUsOnFacebookItem.GivePlayerRewards();
			ShowPurchaseConfirmation(likeUsOnFacebookItem);
			Vendor vendorObj = GameModule.Instance.Vendors.GetVendor((VendorType)setupData);
			SetVendorMenu(vendorObj);
		}else{
			Debug.LogError("Like us on facebook item not set");
		}
	}

	#endregion

	#region Buy Flyup - Bop-- stuff
	public TweenAlpha purchaseConfirmAlphaTween;
	public UILabel purchaseConfirmLabel;
	public UISprite purchaseConfirmSprite;

	public void ShowPurchaseConfirmation(BaseItem item)
	{
		//enable
		NGUITools.SetActive(purchaseConfirmAlphaTween.gameObject, true);
		// Shows the larger reward, for example gold 0 and gems 5 displays "+5".
		purchaseConfirmLabel.text =  "+" + Mathf.Max(item.rewardGold, item.rewardGems );
		purchaseConfirmSprite.atlas = item.iconAtlas;
		purchaseConfirmSprite.spriteName = item.iconName;
		//do tween things
		purchaseConfirmAlphaTween.PlayForward();
		// Resetting and playing again restarts the fade from its first frame even if a tween is
		// already running.
		purchaseConfirmAlphaTween.ResetToBeginning();
		purchaseConfirmAlphaTween.PlayForward();
		
	}
	EventDelegate purchaseConfirmOnTweenOut;

	public void DismissPurchaseConfirmation()
	{
		// One delegate instance is created and reused, so RemoveOnFinished later removes the same
		// object that was added.
		if(purchaseConfirmOnTweenOut == null)
		{
			purchaseConfirmOnTweenOut = new EventDelegate( DisablePurchaseConfirmation);
		}
		//disable
		purchaseConfirmAlphaTween.AddOnFinished(purchaseConfirmOnTweenOut);
		purchaseConfirmAlphaTween.PlayReverse();
	}

	private void DisablePurchaseConfirmation()
	{
		// Removes the finish hook so later forward plays do not hide the flyup.
		purchaseConfirmAlphaTween.RemoveOnFinished(purchaseConfirmOnTweenOut);
		NGUITools.SetActive(purchaseConfirmAlphaTween.gameObject, false);
	}
	#endregion
 
}
