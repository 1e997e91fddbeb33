using System;
using System.Collections.Generic;
using System.Linq;
using GameStart;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The feeding, shop, purchase, advert and social jobs, from the program's start and by the start's controls.
	public class ShopJobTests : EngineTest
	{
		static Player Player
		{
			get { return Player.Instance; }
		}

		static StoreScreen Store
		{
			get { return ScreenManager.Instance.ActiveScreen as StoreScreen; }
		}

		// From the pet's screen or the store: the store button, then the vendor's button on the store's main menu.
		static void OpenVendor(VendorType vendor)
		{
			if (ScreenManager.Instance.CurrentScreen != ScreenType.StoreScreen)
			{
				TapTo("StoreButton", ScreenType.StoreScreen);
			}
			else if (Store.vendorMenu.gameObject.activeSelf)
			{
				Tap("VendorBackButton");
			}
			Tap(vendor + "Button");
			Assert.Equal(vendor, Store.vendorMenu.currentVendor.vendorType);
		}

		// The item buttons the vendor list shows, by item id.
		static Dictionary<int, VendorItemButton> Listed()
		{
			return Store.vendorMenu.table.GetComponentsInChildren<VendorItemButton>().ToDictionary(b => b.GetGameItem().id16);
		}

		// A tap on the price widget's buy button (or, for a like item, its Facebook button).
		static void Buy(int id)
		{
			PriceWidget p = Listed()[id].priceWidget;
			Tap(p.buyButton.activeSelf ? p.buyButton : p.facebookButton);
		}

		static T Overlay<T>() where T : Component
		{
			return ScreenManager.Instance.GetComponentInChildren<T>();
		}

		// The dialog's box reports the pressed button by its name.
		static void Answer<T>(string button) where T : Component
		{
			Tap(Overlay<T>().GetComponentInChildren<MessageBox>().transform.Find(button).gameObject);
		}

		// Spends the gold on radishes (20 gold) down to what is left under one.
		static void SpendGold()
		{
			while (Player.gold >= 20)
			{
				Buy(Prefabs.Radish);
			}
		}

		// Boots with the internet check answered (the start's GAME_CHECK_URL), so the advert module fetches its videos.
		static void BootOnline()
		{
			string answer = System.IO.Path.Combine(Application.persistentDataPath, "net.txt");
			System.IO.Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(answer, "ok");
			Environment.SetEnvironmentVariable("GAME_CHECK_URL", "file://" + answer);
			try
			{
				Assert.True(Program.Boot());
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_CHECK_URL", null);
			}
			EngineHost.RunSeconds(16); // the advert module asks for its ads 15 s after the check
		}

		// Which of the price widget's states is showing.
		static string PriceState(VendorItemButton button)
		{
			PriceWidget p = button.priceWidget;
			var states = new List<string>();
			foreach (var s in new[] {
				("gold", p.goldIcon.gameObject), ("gems", p.gemIcon.gameObject), ("iap", p.inAppPurchaseWidget),
				("locked", p.lockedWidget), ("bought", p.purchasedWidget), ("soon", p.comingSoon), ("free", p.freeWidget),
				("video-gems", p.freeGems), ("video-gold", p.freeGold), ("cooldown", p.purchaseCooldown), ("facebook", p.facebookButton) })
			{
				if (s.Item2.activeSelf)
				{
					states.Add(s.Item1);
				}
			}
			return string.Join("+", states);
		}

		[Fact]
		public void J17_FeedingListsTheFoodAndTappingOrDraggingFeedsThePet()
		{
			Assert.True(Program.Boot());
			Character pet = GameModule.CurrentCharacter;
			Animator animator = pet.GetComponent<Animator>();
			OpenVendor(VendorType.Swamp);
			Buy(Prefabs.BenjaminsFavourite);
			TapTo("StoreCloseButton", ScreenType.CharacterScreen);
			TapTo("FoodButton", ScreenType.FeedingScreen);
			Func<Dictionary<int, GameItemButton>> buttons = () => ScreenManager.Instance.FeedingScreen.itemList.GetAllGameItemButtons().ToDictionary(b => b.gameItem.baseItem.id16);
			Assert.Equal(new[] { Prefabs.Carrot, Prefabs.BenjaminsFavourite }, buttons().Keys.OrderBy(k => k));
			Assert.Equal("3", buttons()[Prefabs.Carrot].usesRemainingLabel.text);

			// Only Benjamin eats his favourite: Peter rejects it.
			float food = pet.Food;
			List<Message> rejected = Record(MessageID.OnRejectItem);
			Tap(buttons()[Prefabs.BenjaminsFavourite].gameObject);
			Assert.All(rejected, m => Assert.Equal("WrongCharacter", m.MessageValue));
			Assert.NotEmpty(rejected);
			Assert.Equal(food, pet.Food, 3);
			Assert.Equal(1, Owned(Prefabs.BenjaminsFavourite));

			Tap(buttons()[Prefabs.Carrot].gameObject);
			Assert.Equal(food + 0.2f, pet.Food, 3);
			Assert.Equal(2, Owned(Prefabs.Carrot));
			Assert.True(animator.GetBool("FoodAcceptedBool"));
			Tap(buttons()[Prefabs.Carrot].gameObject); // a full pet refuses it
			Assert.Equal(food + 0.2f, pet.Food, 3);
			Assert.Equal(2, Owned(Prefabs.Carrot));
			Assert.False(animator.GetBool("FoodAcceptedBool"));

			pet.AddFood(-60); // hungry again
			food = pet.Food;
			// A finger drags the carrot from the tray into the pet's mouth.
			DragTo(buttons()[Prefabs.Carrot].gameObject, ScreenManager.Instance.FeedingScreen.GetComponentInChildren<MouthDropSurface>().gameObject);
			EngineHost.RunFrames(10);
			Assert.Equal(food + 0.2f, pet.Food, 3);
			Assert.Equal(1, Owned(Prefabs.Carrot));
			Assert.Equal(0, ScreenManager.Instance.DragDropPanel.transform.childCount); // the dragged copy shrinks away

			Tap(buttons()[Prefabs.Carrot].gameObject);
			Assert.Equal(food + 0.4f, pet.Food, 3);
			Assert.Equal(new[] { Prefabs.BenjaminsFavourite }, buttons().Keys);

			TapTo("FeedingCloseButton", ScreenType.CharacterScreen);
			int[] saved;
			new Serialiser(null).GetIntArray("GameItemSaveData", out saved);
			Assert.DoesNotContain(saved, d => d >> 16 == Prefabs.Carrot);
			Assert.Empty(EngineHost.Exceptions);
		}
		[Fact]
		public void J18_ShopListsEachVendorsItemsWithTheirPriceState()
		{
			BootOnline();
			OpenVendor(VendorType.Swamp);
			var swamp = Listed();
			Assert.Equal(new[] { Prefabs.Carrot, Prefabs.Lettuce, Prefabs.Radish, Prefabs.BenjaminsFavourite }, swamp.Keys.OrderBy(k => k));
			Assert.Equal("gold", PriceState(swamp[Prefabs.Carrot]));
			Assert.Equal(new[] { "10", "15", "20", "30" }, swamp.Values.OrderBy(b => b.GetGameItem().id16).Select(b => b.priceWidget.costLabel.text));

			OpenVendor(VendorType.Bakery);
			var bakery = Listed();
			Assert.Equal("gems", PriceState(bakery[Prefabs.OnionPlus]));
			Assert.Equal("locked", PriceState(bakery[Prefabs.LargeOnion]));
			Assert.Equal("3", bakery[Prefabs.LargeOnion].priceWidget.lockedLevelLabel.text);
			Assert.Equal("soon", PriceState(bakery[Prefabs.ComingSoonCake]));

			OpenVendor(VendorType.WishShop);
			var wish = Listed();
			Assert.Equal("gems", PriceState(wish[Prefabs.GoldPack]));
			Assert.Equal("video-gems", PriceState(wish[Prefabs.GemVideo]));
			Assert.Equal("video-gold", PriceState(wish[Prefabs.GoldVideo]));
			Assert.Equal("iap", PriceState(wish[Prefabs.DoubleCoinBoost]));
			Assert.True(wish[Prefabs.DoubleCoinBoost].priceWidget.iapNoInternetConnection.activeSelf); // the billing stand-in has no store price
			Assert.Equal("facebook", PriceState(wish[Prefabs.FacebookLike]));
			TapTo("StoreCloseButton", ScreenType.CharacterScreen);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J19_BuyingSpendsThePriceAndEachRefusalKeepsTheBalance()
		{
			Assert.True(Program.Boot());
			OpenVendor(VendorType.Swamp);
			Assert.Equal(200, Player.gold);
			Buy(Prefabs.Carrot);
			Assert.Equal(190, Player.gold);
			Assert.Equal(4, Owned(Prefabs.Carrot));

			SpendGold();
			Assert.Equal(10, Player.gold);
			Buy(Prefabs.Radish); // 20 gold needed: the top-up prompt opens
			Assert.Equal(10, Player.gold);
			Assert.NotNull(Overlay<PromptIAPPanel>());
			Answer<PromptIAPPanel>("CancelButton");
			Assert.Null(Overlay<PromptIAPPanel>());

			// The bakery refuses what is above the player's level or coming soon; the onion plus waits its cooldown.
			OpenVendor(VendorType.Bakery);
			Buy(Prefabs.LargeOnion);
			Buy(Prefabs.ComingSoonCake);
			Buy(Prefabs.OnionPlus);
			Assert.Equal(8, Player.gems);
			Assert.Equal("cooldown", PriceState(Listed()[Prefabs.OnionPlus]));
			Buy(Prefabs.OnionPlus);
			Assert.Equal(8, Player.gems);
			Assert.Equal(new[] { 0, 0, 1 }, new[] { Prefabs.LargeOnion, Prefabs.ComingSoonCake, Prefabs.OnionPlus }.Select(Owned));
			Assert.Equal(10, Player.gold);

			OpenVendor(VendorType.WishShop);
			Buy(Prefabs.GoldPack); // 10 gems, of 8: the gem shop opens
			Assert.Equal(8, Player.gems);
			Assert.Equal(10, Player.gold);
			Assert.Equal(ScreenType.StoreScreen, ScreenManager.Instance.CurrentScreen);
			Assert.Equal(new[] { Prefabs.GemPack }, Listed().Keys); // the gem shop's filter (offline, no gem video is cached)
			Assert.True(((StoreScreenState)Store.GetSetupState()).returnToPreviousScreen);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J20_TopUpConvertsGemsToGoldOrGoesToTheGoldShopAndBack()
		{
			Assert.True(Program.Boot());
			OpenVendor(VendorType.Swamp);
			SpendGold();
			Buy(Prefabs.Radish); // 20 gold needed, 0 held
			Assert.Equal("1", Overlay<PromptIAPPanel>().GetComponentInChildren<MessageBox>().buttonLabel.text); // at the gold pack's 100 gold a gem
			Answer<PromptIAPPanel>("BuyGoldWithGems");
			Assert.Equal(100, Player.gold);
			Assert.Equal(9, Player.gems);
			Assert.Null(Overlay<PromptIAPPanel>());

			SpendGold();
			Buy(Prefabs.Radish);
			Answer<PromptIAPPanel>("BuyGold");
			EngineHost.RunFrames(2);
			Assert.Equal(VendorType.WishShop, Store.vendorMenu.currentVendor.vendorType);
			Assert.Equal(new[] { Prefabs.GoldPack }, Listed().Keys); // the gold shop's filter (offline, no gold video is cached)
			Tap("VendorBackButton"); // leaving the gold shop goes back to the store it came from
			Assert.True(EngineHost.RunUntil(() => !ScreenManager.Instance.IsTransitioningScreen, 300));
			Assert.Equal(ScreenType.StoreScreen, ScreenManager.Instance.CurrentScreen);
			Assert.Equal(VendorType.Swamp, Store.vendorMenu.currentVendor.vendorType);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J21_InAppPurchaseFailsUnpaidAndWhenLetThroughUnlocksTurnsOffAdsAndSaves()
		{
			Assert.True(Program.Boot());
			InAppPurchaseFeedback feedback = GameObject.Find("UI Root").GetComponentInChildren<InAppPurchaseFeedback>(true);
			GameObject banner = ScreenManager.Instance._AdvertTexture.gameObject;
			Assert.True(banner.activeSelf); // the character screen shows the banner
			TapTo("StoreButton", ScreenType.StoreScreen);
			Tap("RestoreButton");
			Assert.True(feedback.gameObject.activeSelf);
			Assert.Equal("IAP_TRANSACTIONS_RESTORED_DESCRIPION_NO_PURCHASES", feedback.messageBody.text);
			Tap("FeedbackCloseButton");
			Assert.False(feedback.gameObject.activeSelf);

			OpenVendor(VendorType.WishShop);
			Buy(Prefabs.DoubleCoinBoost);
			Assert.Equal("IAP_PURCHASE_FAILED_TITLE", feedback.title.text);
			Assert.False(Player.DoubleCoinReward);
			Assert.False(Player.NoAdsUnlocked);
			Tap("FeedbackCloseButton");

			Unibiller.StandInAllowNextPurchase(Prefabs.DoubleCoinBoostIap);
			Buy(Prefabs.DoubleCoinBoost);
			Assert.Equal("IAP_PURCHASE_COMPLETE_TITLE", feedback.title.text);
			Assert.True(Player.DoubleCoinReward);
			Assert.True(Player.NoAdsUnlocked);
			Assert.Equal(1, Player.IAPCounter);
			Assert.Equal(1, PlayerPrefs.GetInt("DoubleCoinReward"));
			Assert.Equal(1, PlayerPrefs.GetInt("NoAdsUnlocked"));
			Assert.False(Listed().ContainsKey(Prefabs.DoubleCoinBoost)); // an owned unlock leaves the list
			Tap("FeedbackCloseButton");

			// A gem pack let through credits the gems that the billing inventory maps to it.
			Unibiller.StandInAllowNextPurchase(Prefabs.GemPackIap);
			Buy(Prefabs.GemPack);
			Assert.Equal(10 + 50, Player.gems);
			Assert.Equal(0m, Unibiller.GetCurrencyBalance("Gems"));

			// Relaunched, a restore from the store's main menu hands back the one-time boost (double coins and no adverts),
			// not the gem pack.
			Program.Quit();
			Program.ResetKeepingData();
			Assert.True(Program.Boot());
			feedback = GameObject.Find("UI Root").GetComponentInChildren<InAppPurchaseFeedback>(true);
			TapTo("StoreButton", ScreenType.StoreScreen);
			Tap("RestoreButton");
			Assert.Equal("IAP_TRANSACTIONS_RESTORED_DESCRIPION_SUCCESS", feedback.messageBody.text);
			Assert.Equal(new[] { "item_wish_122" }, feedback.restoreItemTable.GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
			Assert.True(Player.DoubleCoinReward && Player.NoAdsUnlocked);
			Tap("FeedbackCloseButton");
			TapTo("StoreCloseButton", ScreenType.CharacterScreen);
			Assert.False(ScreenManager.Instance._AdvertTexture.gameObject.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J22_RewardVideoCreditsTheTableRewardAndStartsItsCooldown()
		{
			BootOnline();
			OpenVendor(VendorType.WishShop);
			Buy(Prefabs.GemVideo);
			Answer<PromptWatchVideo>("OKButton");
			EngineHost.RunFrames(3); // the ad is up for two frames
			Assert.Equal(10 + 2, Player.gems); // the advert table's reward
			Assert.True(PlayerPrefs.HasKey("NextAdPlayTime_ShopScreenGem"));
			Answer<PromptCurrencyAwarded>("OKButton");
			Assert.Null(Overlay<PromptCurrencyAwarded>());

			EngineHost.RunSeconds(31); // a new video is fetched, but the cooldown holds
			OpenVendor(VendorType.WishShop);
			Buy(Prefabs.GemVideo);
			Assert.True(AdManager.Instance.GetIsCached(AdvertLocation.ShopScreenGem));
			Assert.Null(Overlay<PromptWatchVideo>());
			Assert.Equal(10 + 2, Player.gems);
			Assert.True(AdManager.Instance.CanDisplayAd(AdvertLocation.ShopScreenGold)); // each location keeps its own cooldown

			// The pet's screen's bubble offers the gold video then; a tap on it opens the prompt.
			TapTo("StoreCloseButton", ScreenType.CharacterScreen);
			EngineHost.RunSeconds(2.5f);
			AdBubbleButton bubble = ScreenManager.Instance.ActiveScreen.GetComponentInChildren<AdBubbleButton>();
			Assert.True(bubble.gold.gameObject.activeInHierarchy);
			Assert.False(bubble.gem.gameObject.activeInHierarchy);
			int gold = Player.gold;
			Tap(bubble.bubble.gameObject);
			Answer<PromptWatchVideo>("OKButton");
			EngineHost.RunFrames(3);
			Assert.Equal(gold + 50, Player.gold); // the advert table's gold reward
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J23_FacebookLikeRewardsOnceAndSocialRewardCredits()
		{
			Assert.True(Program.Boot());
			OpenVendor(VendorType.WishShop);
			Buy(Prefabs.FacebookLike);
			Assert.Contains("https://social.example/studio-page/", EngineHost.OpenedUrls);
			EngineHost.Pause(true);
			EngineHost.Pause(false);
			EngineHost.RunFrame();
			Assert.Equal(300, Player.gold);
			Assert.False(Listed().ContainsKey(Prefabs.FacebookLike));
			EngineHost.Pause(true);
			EngineHost.Pause(false);
			Assert.Equal(300, Player.gold);

			MessageManager.SendToListeners(new Message(null, MessageID.SocialReward, "gold:30;gems:4"));
			Assert.Equal(330, Player.gold);
			Assert.Equal(14, Player.gems);
			Assert.False(FacebookUtility.Instance.IsLoggedIn);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void PurchaseRules_FeatureSkipsLevelExactBalanceCurrencyPackAndWrongType()
		{
			Assert.True(Program.Boot());
			Func<int, BaseItem> item = GameItemDatabase.FindByID;
			Player.AddGems(100); // the unlock's price
			Assert.Equal(Player.PurchaseResult.Success, Player.PurchaseItem(item(Prefabs.UnlockBenjamin))); // features skip the level check
			Assert.True(Player.IsCharacterAvailable(CharacterType.Benjamin));
			Assert.Equal(Player.PurchaseResult.Success, Player.PurchaseItem(item(Prefabs.GoldPack))); // exactly enough
			Assert.Equal(0, Player.gems);
			Assert.Equal(Player.PurchaseResult.FailNotEnoughGems, Player.PurchaseItem(item(Prefabs.GoldPack)));
			Assert.Equal(1200, Player.gold);
			Assert.Equal(Player.PurchaseResult.WrongType, Player.PurchaseItem(item(Prefabs.DoubleCoinBoost)));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void AdvertRules_DisplayFrequencyByLevelBandCountsOnlyRealRequests()
		{
			AdvertConfigData d = new AdvertConfigData { Location = AdvertLocation.PostGameAd, displayCount = 0 };
			d.DisplayFrequency = new[] { 0, 3, 3, 3, 3, 3, 1 };
			Assert.False(d.GetShouldDisplay(4, true)); // band 0: never
			var shown = new List<bool>();
			for (int i = 0; i < 4; i++)
			{
				shown.Add(d.GetShouldDisplay(7, true));
			}
			Assert.Equal(new[] { true, false, false, true }, shown); // counts 0..3: every third
			Assert.Equal(4, PlayerPrefs.GetInt(d.PlayerPrefName));
			Assert.False(d.GetShouldDisplay(7, false));
			Assert.Equal(4, d.displayCount); // a poll does not count
			Assert.True(d.GetShouldDisplay(99, false)); // band capped at the last entry
		}
	}
}
