/*
 * Builds a vendor's shop list from the game item database, filtering and ordering the items, then
 * shows each one on a pooled button inside a scrolling table. SetCurrentVendor, RefreshTable and
 * OnEnable all lead to PopulateTable. PopulateTable hides every button and then reactivates them
 * in list order through GetButton, creating new buttons only when the pool runs out. The class
 * also owns a pool of ten item drops and switches tutorial overlays on the same buttons.
 */
using UnityEngine;
using System.Collections.Generic;


public class VendorMenu : MonoBehaviour 
{
	
	public StoreScreen storeScreen;
	public Vendor currentVendor;
	public string ShopName;
	
	public UILabel ShopNameLabel;
	
	public UITexture titleImage;
	public GameObject itemButtonPrefab;
	public UITable table;
    public GameObject screenWidthWidget;
    public UISprite TutorialFadeOut;
	public UIScrollView scrollView;
	
	public GameObject vendorItemDropPrefab;
	public GameObject vendorItemDrops;
	
	public UIPanel scrollPanel;
    /// <summary>
    /// Holds a fixed set of ten drops filled in Awake, and GetVendorItemDrop scans only those ten
    /// indices.
    /// </summary>
    private List<VendorItemDrop> vendorItemDropPool = new List<VendorItemDrop>();

    //Item overlays
    private List<int> ItemOverlayList = new List<int>();
	
	/// <summary>
	/// Every button ever created, shown or hidden; the list only grows, and GetButton reuses hidden
	/// entries first.
	/// </summary>
	private List<VendorItemButton> vendorItemButtons = new List<VendorItemButton>();
	
	void Awake()
	{
        // The listener names RefreshTable as a string, so renaming that method breaks these
        // rebuilds.
        MessageManager.RegisterListener(new Listener(MessageID.PurchaseCompleteEvent, gameObject, "RefreshTable"));
        MessageManager.RegisterListener(new Listener(MessageID.CachedVideosChanged, gameObject, "RefreshTable"));

        if (transform.parent != null)
		{
			try
			{
				storeScreen = transform.parent.GetComponent<StoreScreen>();
			}
			catch
			{
				Debug.LogWarning("StoreScreen not found");
			}
		}


		// The drops are parented under vendorItemDrops and start hidden, so an inactive drop
		// counts as free.
		int total = 10;
		for (int i = 0; i < total;i++)
		{
			vendorItemDropPool.Add(NGUITools.AddChild(vendorItemDrops, vendorItemDropPrefab).GetComponent<VendorItemDrop>());
			NGUITools.SetActive(vendorItemDropPool[i].gameObject, false);
		}
	}

    /// <summary>
    /// Returns the first hidden drop after activating it; when all ten are showing it returns null,
    /// so callers must check the result.
    /// </summary>
    public VendorItemDrop GetVendorItemDrop()
    {
        int total = 10;
        for (int i = 0; i < total; i++)
        {
            if (!NGUITools.GetActive(vendorItemDropPool[i].gameObject))
            {
                NGUITools.SetActive(vendorItemDropPool[i].gameObject, true);
                return vendorItemDropPool[i];
            }
        }

        return null;
    }
    
    /// <summary>
    /// Each GetButton call activates the button it returns, so no button is handed out twice;
    /// afterwards at least sixteen exist, and ClearTable hides them all again.
    /// </summary>
    public void PreAllocatePoolTableItems()
	{
        int total = 16;
		for (int i = 0; i < total; i++)
		{
			GetButton();
		}
        ClearTable();
    }
	
	/// <summary>
	/// A null vendor leaves the current vendor and the table unchanged.
	/// </summary>
	public void SetCurrentVendor(Vendor vendor)
	{
        if (vendor == null)
        {
            return;
        }
		currentVendor = vendor;
		ShopName = vendor.VendorName;
		ShopNameLabel.text = vendor.VendorName;

        bool highRes = true;

        titleImage.mainTexture = LoadTextureUtility.Instance.GetBestTexture(currentVendor.image, highRes);
		
		PopulateTable();
	}

	
	public void RefreshTable()
	{
		if (currentVendor != null)
		{
			PopulateTable();
		}
	}

	/// <summary>
	/// Outside a tutorial, scrolling is switched on; during one it is left as it was. Re-applying
	/// the current vendor reloads the title texture and rebuilds the list.
	/// </summary>
	void OnEnable()
	{
        ItemOverlayList.Clear();

        if (TutorialManager.Instance == null || !TutorialManager.Instance.IsPlayingTutorial)
        {
            scrollView.enabled = true;
        }

        if (currentVendor != null)
			SetCurrentVendor(currentVendor);
			
		bool tutorial = TutorialManager.Instance != null && TutorialManager.Instance.IsPlayingTutorial;
        NGUITools.SetActive(TutorialFadeOut.gameObject, tutorial);
    }
	
	void OnDisable()
	{
	}
	
	/// <summary>
	/// Hiding every button first means items from an earlier vendor cannot stay visible;
	/// repositionNow then lays out the reactivated set.
	/// </summary>
	void PopulateTable()
	{
        ClearTable();
		scrollView.ResetPosition();
		
		BuildFromGameItemDatabase();
        
		table.repositionNow = true;

		scrollView.ResetPosition();
    }
	
	/// <summary>
	/// Runs two passes. The first keeps items of this vendor's type that are not deprecated; in-app
	/// items must also be purchasable and not yet unlocked, a Facebook like is dropped once done,
	/// and the store state's filter applies. After sorting, the second pass skips items above the
	/// player's level and reward videos whose ad is not cached.
	/// </summary>
	void BuildFromGameItemDatabase()
	{
		// Requires the parent to carry a StoreScreen, because its setup state is read for every
		// item.
		storeScreen = transform.parent.GetComponent<StoreScreen>();

        List<BaseItem> items = new List<BaseItem>(); // Vendor items in game database

        // first add all the vendor items from our database to the vendors items list
        GameItemDatabase giDb = GameModule.Instance.GameItemDatabase;
        foreach (BaseItem item in giDb.items)
        {
            if (item.vendorType != currentVendor.vendorType)
                continue;

            if (item.deprecated)
                continue;

            if (item.isInAppPurchase)
            {
                if (!item.CanPurchase())
                    continue;

                if (InAppPurchaseManager.Instance.IsAlreadyUnlocked(item.InAppPurchaseItem))
                    continue;
            }

            if (item.itemType == BaseItem.ItemType.Social)
            {
                if (item.purchaseAction == PurchaseAction.LikeUsOnFacebook &&
                    Player.Instance.HasLikedOnFacebook)
                {
                    continue;
                }
            }

            if (storeScreen.GetSetupState() != null && storeScreen.GetSetupState() as StoreScreenState != null)
            {
                if (storeScreen.GetSetupState() as StoreScreenState != null)
                {
                    StoreScreenState storeState = storeScreen.GetSetupState() as StoreScreenState;
                    // A filter applies only when the state has an entry for this vendor type; then
                    // only items whose id16 is in that entry are kept.
                    if (storeState.itemFilterDict.ContainsKey(currentVendor.vendorType) && !storeState.itemFilterDict[currentVendor.vendorType].Contains(item.id16))
                        continue;
                }
            }

            items.Add(item);
        }

        // Sorting comes before the level and ad checks, so those checks only remove items and do
        // not reorder the rest.
        SortList(items);

        // finally builds the actual UI elements from the things we have in the list
        foreach (BaseItem item in items)
        {
            // if item level to low, skip
            if (Player.Instance.Level < item.hideUntilLevel)
                continue;

            // Skip gem video not in cache
            if (item.purchaseAction == PurchaseAction.PlayGemRewardVideo)
            {
                if (!AdManager.Instance.GetIsCached(AdvertLocation.ShopScreenGem))
                    continue;
            }

            // Skip gold video not in cache
            if (item.purchaseAction == PurchaseAction.PlayGoldRewardVideo)
            {
                if (!AdManager.Instance.GetIsCached(AdvertLocation.ShopScreenGold))
                    continue;
            }

            // After ClearTable every button is hidden, so the n-th shown item takes the n-th
            // button in the pool.
            VendorItemButton itemButton = GetButton();

            itemButton.SetGameItem(item, currentVendor);

            UISprite itemSprite = itemButton.gameObject.GetComponent<UISprite>();
            // Stretches the button between screenWidthWidget's edges; ResetAnchors applies the new
            // targets at once.
            itemSprite.updateAnchors = UIRect.AnchorUpdate.OnEnable;
            itemSprite.leftAnchor.target = screenWidthWidget.transform;
            itemSprite.rightAnchor.target = screenWidthWidget.transform;
            itemSprite.ResetAnchors();
        }
    }

	/// <summary>
	/// Sorts with BaseItem's own comparison, then moves owned non-consumables to the end in their
	/// sorted order. For example, sorted A, B, C with B owned becomes A, C, B.
	/// </summary>
	void SortList(List<BaseItem> items)
	{
		items.Sort();
		
		List<BaseItem> unlocked = new List<BaseItem>();
		
		foreach (BaseItem item in items)
		{
			if (!item.IsConsumable && Player.Instance.HasItem(item))
			{
				unlocked.Add(item);
			}
		}
		
		foreach (BaseItem item in unlocked)
		{
			items.Remove(item);
		}
		
		items.AddRange(unlocked);
	}

	/// <summary>
	/// Reactivates the first hidden button; if none is hidden, it instantiates a new one under the
	/// table and adds it to the pool.
	/// </summary>
	VendorItemButton GetButton()
	{
		VendorItemButton itemButton = null;
		
		foreach(VendorItemButton button in vendorItemButtons)
		{
			if (!button.gameObject.activeSelf)
			{
				itemButton = button;
				NGUITools.SetActiveSelf(itemButton.gameObject, true);
				break;
			}
		}
		
		if (itemButton == null)
		{
			GameObject group = NGUITools.AddChild(table.gameObject, itemButtonPrefab);
			
			itemButton = group.GetComponent<VendorItemButton>();
			
			vendorItemButtons.Add(itemButton);
		}
		
		return itemButton;
	}
	
	/// <summary>
	/// Only deactivates buttons and destroys none, so the pool keeps its size.
	/// </summary>
	void ClearTable()
	{
		foreach(VendorItemButton button in vendorItemButtons)
		{
			NGUITools.SetActiveSelf(button.gameObject, false);
		}
	}
	
	/// <summary>
	/// Shows the overlay only on buttons whose item id16 equals itemId and clears it on all others,
	/// including buttons with no item. It raises the fade to depth 7, and HideTutorialOverlay sets
	/// it back to 4.
	/// </summary>
	public void ShowTutorialOverlay(int itemId)
    {
        for (int i = 0; i < vendorItemButtons.Count; i++)
        {
            bool showOverlay = vendorItemButtons[i].GetGameItem() != null && vendorItemButtons[i].GetGameItem().id16 == itemId;
            vendorItemButtons[i].ShowTutorialOverlay(showOverlay);
        }

        TutorialFadeOut.depth = 7;
    }

    /// <summary>
    /// Does nothing outside a tutorial.
    /// </summary>
    private void ShowAllHandOverlays()
    {
        if (TutorialManager.Instance == null || !TutorialManager.Instance.IsPlayingTutorial)
        {
            return;
        }

        for (int i = 0; i < ItemOverlayList.Count; i++)
        {
            ShowHandForItem(ItemOverlayList[i]);
        }

        TutorialFadeOut.depth = 7;
    }

    void ShowHandForItem(int itemId)
    {
        for (int i = 0; i < vendorItemButtons.Count; i++)
        {
            bool showOverlay = vendorItemButtons[i].GetGameItem() != null && vendorItemButtons[i].GetGameItem().id16 == itemId;
            vendorItemButtons[i].ShowTutorialOverlay(showOverlay);
        }
    }
    public void HideTutorialOverlay()
    {
        for (int i = 0; i < vendorItemButtons.Count; i++)
        {
            vendorItemButtons[i].ShowTutorialOverlay(false);
        }

        TutorialFadeOut.depth = 4;
    }

}
