/*
 * A purchase prompt that picks its modal prefab from ScreenManager's last prompt cost type. A gems
 * cost goes straight to the buy-gems screen and destroys the panel before base.Awake runs. For a
 * gold cost, the modal shows the missing gold amount and its gem price. Custom responses route to
 * buying gold, converting gems to gold, or showing an ad, and OK opens the wish shop store.
 */
using UnityEngine;

public class PromptIAPPanel : MessageBoxBase
{
	public GameObject goldModal;
	public GameObject goldModalWithVideo;
	public GameObject gemsModal;
	public GameObject gemsModalWithVideo;

	public override void Awake()
	{
		if (ScreenManager.Instance.LastPromptIAPOverlayPurchaseCostType == CurrencyTypes.Gems)
		{
			ScreenManager.Instance.GoToBuyGems();

			Destroy(this.gameObject);
			return;
		}

		switch (ScreenManager.Instance.LastPromptIAPOverlayPurchaseCostType)
		{
		case CurrencyTypes.Gold:
			MessageBoxPrefab = goldModal;
			break;

		case CurrencyTypes.Gems:
			if (AdManager.Instance.CanDisplayAd(AdvertLocation.ShopScreenGem))
			{
				MessageBoxPrefab = gemsModalWithVideo;
			}
			else
			{
				MessageBoxPrefab = gemsModal;
			}
			break;
		}

		// if someone has scrolled to the gems section and then purchased the gems it should open up the buy gems screen.
		if (MessageBoxPrefab == gemsModal && ScreenManager.Instance.ActiveScreen._ScreenType == ScreenType.StoreScreen && ScreenManager.Instance.ActiveScreen.setupData == 5)
		{
			ScreenManager.Instance.GoToBuyGems();
			Destroy(this.gameObject);
			return;
		}
		
		// MessageBoxPrefab must be chosen before base.Awake, and messageBox is only used after it.
		base.Awake();

		if (MessageBoxPrefab == goldModal)
		{
			// For example, a cost of 500 with 320 gold gives 180, which replaces [GOLD] in the
			// text. The button then shows ConvertGoldToGems(180).
			int amountMissing = ScreenManager.Instance.LastPromptIAPOverlayPurchaseCost - Player.Instance.gold;
			string messageTxt = Localization.Get("PROMPT_BUY_THE_MISSING_GOLD").Replace("[GOLD]", amountMissing.ToString());
			messageBox.SetBodyMessage(messageTxt);
			messageBox.SetButtonText(Player.Instance.ConvertGoldToGems(amountMissing).ToString());
		}
	}

	void Start ()
	{
	
	}

	public override bool OnCustomResponse(string customResponse)
	{
		switch (customResponse)
		{
		case "BuyGold":
			ScreenManager.Instance.GoToBuyGold();
			break;

		case "BuyGoldWithGems":
			int amountMissing = ScreenManager.Instance.LastPromptIAPOverlayPurchaseCost - Player.Instance.gold;
			int amountNeeded = Player.Instance.ConvertGoldToGems(amountMissing);
			// The test is strictly greater, so a player with exactly the needed gems is sent to
			// the buy-gems screen instead.
			if (Player.Instance.gems > amountNeeded)
			{
				Player.Instance.BuyGoldWithGems(amountNeeded);
			}
			else
			{
				ScreenManager.Instance.GoToBuyGems();
			}
			break;

		case "PlayVideo":
			AdManager.Instance.DisplayAd(AdvertLocation.ShopScreenGem, false);
			WelteTix.DebugLog.Info("Should Play Video Ad to get GEMs", WelteTix.DebugType.Advertising);
			break;

		case "PlayGoldVideo":
			AdManager.Instance.DisplayAd(AdvertLocation.ShopScreenGold, false);
			WelteTix.DebugLog.Info("Should Play Video Ad to get GOLD", WelteTix.DebugType.Advertising);
			break;
		}

		// Every response, including an unrecognised string, returns true.
		return true;
	}

	public override bool OnOK()
	{
		ScreenManager.Instance.SetStoreScreen(VendorType.WishShop);
		return true;
	}
}
