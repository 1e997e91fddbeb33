using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameStart;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// A screen slot for the screens these jobs only pass through (loading, character).
	public class PlainScreen : ScreenBase
	{
		protected override void OnBackButtonPressed()
		{
		}
	}

	// A smaller world for the shop, purchase, advert and social jobs: the objects of the "GameModules" scene they
	// read, the start's store screen, dialogs and vendors, a small catalogue of items and an advert table.
	public class ShopGame
	{
		public const string DoubleCoinIap = "com.bratelix.pocketshrek.doublecoinrewardboost";

		// Location, type, sources, Amazon sources, cooldown minutes, reward, display frequency per 5-level band.
		const string AdvertTable = "version:1\n" +
			"Location,Type,Sources,AmazonSources,TimeFrequency,Reward,F0,F1,F2,F3,F4,F5,F6\n" +
			"ShopScreenGem,RewardVideo,Fyber,Fyber,60,5,1,1,1,1,1,1,1\n" +
			"ShopScreenGold,RewardVideo,Fyber,Fyber,60,200,1,1,1,1,1,1,1\n" +
			"QuestsScreen,StaticInterstitial,Fyber,Fyber,0,0,0,0,0,0,0,0,0\n" +
			"GameMainMenuScreen,StaticInterstitial,Fyber,Fyber,0,0,0,0,0,0,0,0,0\n" +
			"DailyDealScreen,StaticInterstitial,Fyber,Fyber,0,0,0,0,0,0,0,0,0\n" +
			"WorldMapScreen,StaticInterstitial,Fyber,Fyber,0,0,0,0,0,0,0,0,0\n" +
			"PostGameAd,StaticInterstitial,Fyber,Fyber,0,0,2,2,2,2,2,2,2\n" +
			"CharacterMinigameFinishPointsBoost,RewardVideo,Fyber,Fyber,5,50,1,1,1,1,1,1,1\n";

		public Player Player;
		public ScreenManager Screens;
		public StoreScreen Store;
		public UITexture Banner;
		public InAppPurchaseFeedback IapFeedback;
		public AdManager Ads;
		public SystemModule System;
		public FacebookUtility Facebook;

		public static List<BaseItem> Catalogue()
		{
			return new List<BaseItem>
			{
				Item(25, BaseItem.ItemType.Food, VendorType.Swamp, 10, CurrencyTypes.Gold, 1),
				Item(40, BaseItem.ItemType.Background, VendorType.Swamp, 500, CurrencyTypes.Gold, 0),
				Item(41, BaseItem.ItemType.Potions, VendorType.Swamp, 5, CurrencyTypes.Gold, 1, b => b.unlockLevel = 10),
				Item(42, BaseItem.ItemType.Potions, VendorType.Swamp, 5, CurrencyTypes.Gold, 1, b => b.comingSoon = true),
				Item(43, BaseItem.ItemType.Potions, VendorType.Swamp, 5, CurrencyTypes.Gold, 1, b => b.purchaseCooldown = 3600),
				Item(44, BaseItem.ItemType.Potions, VendorType.Swamp, 3, CurrencyTypes.Gems, 1),
				Item(45, BaseItem.ItemType.Background, VendorType.Swamp, 0, CurrencyTypes.Gold, 0),
				Item(50, BaseItem.ItemType.IAPurchase, VendorType.WishShop, 0, CurrencyTypes.None, 0, b => b.inAppPurchaseID = DoubleCoinIap),
				Item(51, BaseItem.ItemType.PurchaseCurrency, VendorType.WishShop, 0, CurrencyTypes.Gold, 1, b => b.purchaseAction = PurchaseAction.PlayGemRewardVideo),
				Item(52, BaseItem.ItemType.PurchaseCurrency, VendorType.WishShop, 10, CurrencyTypes.Gems, 1, b => b.rewardGold = 1000),
				Item(53, BaseItem.ItemType.Social, VendorType.WishShop, 0, CurrencyTypes.Gold, 1, b => { b.purchaseAction = PurchaseAction.LikeUsOnFacebook; b.rewardGold = 100; }),
			};
		}

		static BaseItem Item(int id, BaseItem.ItemType type, VendorType vendor, int cost, CurrencyTypes currency, int uses, Action<BaseItem> more = null)
		{
			BaseItem b = new BaseItem { id16 = id, itemType = type, nameStrID = "ITEM_" + id, vendorType = vendor, purchaseCost = cost, purchaseCurrency = currency, numUses = uses, unlockLevel = 1 };
			b.usableCharacters.Add(CharacterType.AnyCharacter);
			if (more != null)
			{
				more(b);
			}
			return b;
		}

		// Awake runs when the object is switched on, after the inspector values are set.
		static T Module<T>(string name, Action<T> setup) where T : Component
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			T c = go.AddComponent<T>();
			setup(c);
			go.SetActive(true);
			return c;
		}

		static GameObject Prefab(string path, Func<GameObject> build)
		{
			return EngineHost.RegisterPrefab(path, build);
		}

		public static ShopGame Start(List<BaseItem> catalogue = null)
		{
			StoreScreen.itemFilterDict.Clear();
			ShopGame g = new ShopGame();

			GameObject uiRoot = new GameObject("UI Root");
			uiRoot.AddComponent<UIRoot>();
			GameObject camera = Scenes.Child(uiRoot, "Camera");
			camera.layer = LayerMask.NameToLayer("2D_UI");
			camera.AddComponent<Camera>();
			camera.AddComponent<UICamera>();
			g.Banner = ScreenPrefabs.Add<UITexture>(uiRoot, "Advert");

			string answer = Path.Combine(Application.persistentDataPath, "net.txt");
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(answer, "ok");
			Module<InternetReachabilityVerifier>("Net", v => v.customMethodURL = "file://" + answer);

			Type managerType = typeof(Player).Assembly.GetType("ConfigFileManager");
			GameObject configs = new GameObject("ConfigFileManager");
			configs.SetActive(false);
			Component manager = configs.AddComponent(managerType);
			ConfigSetup advertSetup = new ConfigSetup { configFileType = ConfigFileType.AdvertisingConfig, textAsset = new TextAsset(AdvertTable), download = false };
			managerType.GetField("configSetups").SetValue(manager, new List<ConfigSetup> { advertSetup });
			configs.SetActive(true);

			new GameObject("SoundManager").AddComponent<SoundManager>();

			List<BaseItem> items = catalogue ?? Catalogue();
			GameObject database = Prefab("ShopJobTests/Database", () =>
			{
				GameObject go = new GameObject("GameItemDatabase");
				go.AddComponent<GameItemDatabase>().items = items;
				return go;
			});
			Module<GameModule>("GameModule", m =>
			{
				m._GameItemDatabasePrefab = database;
				m._ShopsPrefab = Prefabs.Vendors();
				m._LevelXPTablePrefab = Prefabs.Plain("LevelXPTable", typeof(LevelXPTable));
				m.metricPlayTime = m.gameObject.AddComponent<MetricTimeMilestone>();
			});

			GameObject playerObject = new GameObject("Player");
			playerObject.SetActive(false);
			GameItems gameItems = ScreenPrefabs.Add<GameItems>(playerObject, "GameItems");
			g.Player = playerObject.AddComponent<Player>();
			g.Player.gameItems = gameItems;
			g.Player.startGold = 100;
			g.Player.startGems = 2;
			playerObject.SetActive(true);
			new GameObject("GameItemFactory").AddComponent<GameItemFactory>();

			SaveGameUtility save = Module<SaveGameUtility>("SaveGameUtility", s =>
			{
				s.player = g.Player;
				s.gameItems = gameItems;
			});
			// This scene holds no character data or daily reward modules.
			save.saveGameEntities.RemoveAll(e => e == null);

			g.Facebook = new GameObject("FacebookUtility").AddComponent<FacebookUtility>();
			g.System = Module<SystemModule>("SystemModule", s =>
			{
				s._SaveGameUtility = save;
				s.facebookUtility = g.Facebook;
			});

			g.Screens = BuildScreens(g);

			Module<InAppPurchaseManager>("InAppPurchaseManager", m =>
			{
				m.inAppPurchaseFeedbackPrefab = Prefabs.IAPFeedback();
				m.IAPInProgressPrefab = Prefabs.Plain("IAPInProgress");
				m.IAPNotReadyPrefab = Prefabs.IAPNotReady();
			});
			g.IapFeedback = uiRoot.GetComponentInChildren<InAppPurchaseFeedback>(true);

			GameObject adObject = new GameObject("AdManager");
			adObject.SetActive(false);
			AdManagerConfig adConfig = adObject.AddComponent<AdManagerConfig>();
			adObject.AddComponent<FyberAPI>();
			g.Ads = adObject.AddComponent<AdManager>();
			g.Ads.adManagerConfig = adConfig;
			adObject.SetActive(true);

			EngineHost.RunUntil(() => g.Screens.CreateScreensComplete, 20);
			g.Store = g.Screens.GetComponentsInChildren<StoreScreen>(true)[0];
			g.Screens.SetScreen(ScreenType.CharacterScreen);
			EngineHost.RunFrames(2);
			return g;
		}

		static ScreenManager BuildScreens(ShopGame g)
		{
			Prefab("Screens/LoadingScreen", () => Slot(ScreenType.LoadingScreen, false));
			Prefab("Screens/CharacterScreen", () => Slot(ScreenType.CharacterScreen, true));
			Prefab("Screens/StoreScreen", ScreenPrefabs.StoreScreen);

			ScreenManager sm = Module<ScreenManager>("ScreenManager", s =>
			{
				s.screenPrefabPaths = new[] { "CharacterScreen", "StoreScreen" };
				s.debugScreenPrefabPaths = new string[0];
				s.dragDropPanelPrefab = Prefabs.Plain("DragDropPanel");
				s.fpsCounterPrefab = Prefabs.Plain("FPSCounter");
				s._AdvertTexture = g.Banner;
				s.itemFiltersBuyGems = new List<int> { 50, 51 };
				s.itemFiltersBuyGold = new List<int> { 52 };
				s.PromptIAPPrefab = Prefabs.PromptIAP();
				s.WatchVideoPromptPrefab = Prefabs.WatchVideoPrompt();
				s.CurrencyAwardedPrompt = Prefabs.CurrencyAwardedPrompt();
			});
			sm.StartCoroutine(sm.CreateScreens());
			return sm;
		}

		static GameObject Slot(ScreenType type, bool adverts)
		{
			PlainScreen screen = ScreenPrefabs.Screen<PlainScreen>(type);
			screen._HasAdvertising = adverts;
			screen.useBackgroundAmbientTrack = false;
			return screen.gameObject;
		}

		// The item buttons the vendor list shows, by item id.
		public Dictionary<int, VendorItemButton> Listed()
		{
			return Store.vendorMenu.table.GetComponentsInChildren<VendorItemButton>().ToDictionary(b => b.GetGameItem().id16);
		}

		// Which of the price widget's states is showing.
		public static string PriceState(VendorItemButton button)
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

		public void OpenVendor(VendorType vendor)
		{
			Screens.SetStoreScreen(vendor);
			EngineHost.RunFrames(2);
		}

		public void Buy(int id)
		{
			Listed()[id].OnPurchase();
			EngineHost.RunFrame();
		}

		public int Owned(int id)
		{
			return Player.gameItems.GetNumberOfItemsOwned(GameItemDatabase.FindByID(id));
		}

		public GameObject Overlay<T>() where T : Component
		{
			T c = Screens.GetComponentInChildren<T>();
			return c != null ? c.gameObject : null;
		}
	}

	// The whole game from the start program, with the feeding screen prefab holding its item list and food buttons.
	public static class FeedingGame
	{
		public const int Carrot = 25;
		public const int Honey = 90; // bonus food only Lily eats

		public static void Boot()
		{
			Assert.True(Program.Boot());

			BaseItem honey = new BaseItem { id16 = Honey, itemType = BaseItem.ItemType.BonusFood, nameStrID = "ITEM_HONEY", rewardFood = 30, numUses = 2, unlockLevel = 1, voClips = new AudioClip[0] };
			honey.usableCharacters.Add(CharacterType.Lily);
			honey.actions.Add(Actions.Food_Special);
			GameModule.Instance.GameItemDatabase.items.Add(honey);
			Player.Instance.AddItem(Honey);
			GameModule.CurrentCharacter.AddFood(-60); // a hungry pet
		}

		public static Dictionary<int, GameItemButton> Buttons()
		{
			return ScreenManager.Instance.FeedingScreen.itemList.GetAllGameItemButtons().ToDictionary(b => b.gameItem.baseItem.id16);
		}

		public static int Owned(int id)
		{
			return Player.Instance.gameItems.GetNumberOfItemsOwned(GameItemDatabase.FindByID(id));
		}

		// NGUI's messages for a finger that presses the food, drags it up and lets go; returns the dragged copy.
		public static GameObject DragToMouth(GameItemButton button)
		{
			UICamera.MouseOrTouch touch = new UICamera.MouseOrTouch();
			UICamera.currentTouch = touch;
			touch.pressed = touch.dragged = button.gameObject;
			button.gameObject.SendMessage("OnPress", true);
			button.gameObject.SendMessage("OnDragStart");
			GameObject copy = touch.dragged;
			copy.SendMessage("OnDrag", new Vector2(0f, 200f));
			copy.SendMessage("OnDragEnd");
			UICamera.currentTouch = null;
			return copy;
		}
	}

	public class ShopJobTests : EngineTest
	{
		[Fact]
		public void J17_FeedingListsTheFoodAndTappingOrDraggingFeedsThePet()
		{
			FeedingGame.Boot();
			Character pet = GameModule.CurrentCharacter;
			Animator animator = pet.GetComponent<Animator>();
			ScreenManager.Instance.SetScreen(ScreenType.FeedingScreen);
			EngineHost.RunFrames(3);
			var buttons = FeedingGame.Buttons();
			Assert.Equal(new[] { FeedingGame.Carrot, FeedingGame.Honey }, buttons.Keys.OrderBy(k => k));
			Assert.Equal("3", buttons[FeedingGame.Carrot].usesRemainingLabel.text);

			float food = pet.Food;
			buttons[FeedingGame.Carrot].gameObject.SendMessage("OnClick");
			EngineHost.RunFrames(2);
			Assert.Equal(food + 0.2f, pet.Food, 3);
			Assert.Equal(2, FeedingGame.Owned(FeedingGame.Carrot));
			Assert.True(animator.GetBool("FoodAcceptedBool"));

			food = pet.Food;
			FeedingGame.Buttons()[FeedingGame.Honey].gameObject.SendMessage("OnClick"); // Peter can't eat it
			EngineHost.RunFrames(2);
			Assert.Equal(food, pet.Food, 3);
			Assert.Equal(2, FeedingGame.Owned(FeedingGame.Honey));
			Assert.False(animator.GetBool("FoodAcceptedBool"));
			// Made Peter's too, but only for the bedroom: still rejected in this background, and kept.
			GameItemDatabase.FindByID(FeedingGame.Honey).usableCharacters.Add(CharacterType.Peter);
			GameItemDatabase.FindByID(FeedingGame.Honey).usableBackgrouds = new List<Backgrounds> { Backgrounds.PetersBedroom };
			FeedingGame.Buttons()[FeedingGame.Honey].gameObject.SendMessage("OnClick");
			EngineHost.RunFrames(2);
			Assert.Equal(food, pet.Food, 3);
			Assert.Equal(2, FeedingGame.Owned(FeedingGame.Honey));

			GameObject copy = FeedingGame.DragToMouth(FeedingGame.Buttons()[FeedingGame.Carrot]);
			EngineHost.RunFrames(10);
			Assert.Equal(food + 0.2f, pet.Food, 3);
			Assert.Equal(1, FeedingGame.Owned(FeedingGame.Carrot));
			Assert.True(animator.GetBool("FoodAcceptedBool"));
			Assert.True(copy == null); // the dragged copy shrinks away

			FeedingGame.Buttons()[FeedingGame.Carrot].gameObject.SendMessage("OnClick");
			EngineHost.RunFrames(2);
			Assert.Equal(food + 0.4f, pet.Food, 3);
			Assert.Equal(new[] { FeedingGame.Honey }, FeedingGame.Buttons().Keys);

			ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen);
			EngineHost.RunFrames(3);
			int[] saved;
			new Serialiser(null).GetIntArray("GameItemSaveData", out saved);
			Assert.DoesNotContain(saved, d => d >> 16 == FeedingGame.Carrot);
			Assert.Contains(saved, d => d >> 16 == FeedingGame.Honey);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J18_ShopListsEachVendorsItemsWithTheirPriceState()
		{
			ShopGame g = ShopGame.Start();
			EngineHost.RunSeconds(16); // the advert module asks for its ads 15 s after start

			g.OpenVendor(VendorType.Swamp);
			g.Buy(43);
			var swamp = g.Listed();
			Assert.Equal("gold", ShopGame.PriceState(swamp[25]));
			Assert.Equal("10", swamp[25].priceWidget.costLabel.text);
			Assert.Equal("bought", ShopGame.PriceState(swamp[45]));
			Assert.Equal("locked", ShopGame.PriceState(swamp[41]));
			Assert.Equal("10", swamp[41].priceWidget.lockedLevelLabel.text);
			Assert.Equal("soon", ShopGame.PriceState(swamp[42]));
			Assert.Equal("cooldown", ShopGame.PriceState(swamp[43]));
			Assert.Equal("gems", ShopGame.PriceState(swamp[44]));
			Assert.Equal(new[] { 25, 40, 41, 42, 43, 44, 45 }, swamp.Keys.OrderBy(k => k));

			g.OpenVendor(VendorType.WishShop);
			var wish = g.Listed();
			Assert.Equal("iap", ShopGame.PriceState(wish[50]));
			Assert.True(wish[50].priceWidget.iapNoInternetConnection.activeSelf); // the billing stand-in has no store price
			Assert.Equal("video-gems", ShopGame.PriceState(wish[51]));
			Assert.Equal("gems", ShopGame.PriceState(wish[52]));
			Assert.Equal("facebook", ShopGame.PriceState(wish[53]));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J19_BuyingSpendsThePriceAndEachRefusalKeepsTheBalance()
		{
			ShopGame g = ShopGame.Start();
			g.OpenVendor(VendorType.Swamp);
			int apples = g.Owned(25);

			g.Buy(25);
			Assert.Equal(90, g.Player.gold);
			Assert.Equal(apples + 1, g.Owned(25));

			g.Buy(41); // level 10 needed
			g.Buy(42); // coming soon
			g.Buy(43);
			g.Buy(43); // inside its cooldown
			Assert.Equal(85, g.Player.gold);
			Assert.Equal(1, g.Owned(43));

			g.Buy(40); // costs 500 gold: the top-up prompt opens
			Assert.Equal(85, g.Player.gold);
			Assert.False(g.Player.HasItem(GameItemDatabase.FindByID(40)));
			Assert.NotNull(g.Overlay<PromptIAPPanel>());

			g.Buy(44); // costs 3 gems, 2 held: the gem shop opens
			EngineHost.RunFrames(2);
			Assert.Equal(2, g.Player.gems);
			Assert.Equal(0, g.Owned(44));
			Assert.Equal(ScreenType.StoreScreen, g.Screens.CurrentScreen);
			Assert.Equal(VendorType.WishShop, g.Store.vendorMenu.currentVendor.vendorType);
			Assert.Equal(new[] { 50 }, g.Listed().Keys); // the gem shop filter; no video is cached yet
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J20_TopUpConvertsGemsToGoldOrGoesToTheGoldShopAndBack()
		{
			ShopGame g = ShopGame.Start();
			g.Player.AddGems(20);
			g.OpenVendor(VendorType.Swamp);

			g.Buy(40); // 500 gold needed, 100 held
			PromptIAPPanel prompt = g.Overlay<PromptIAPPanel>().GetComponent<PromptIAPPanel>();
			MessageBox box = prompt.GetComponentInChildren<MessageBox>();
			Assert.Equal("4", box.buttonLabel.text); // 400 gold at the best pack's 100 gold a gem
			prompt.CustomResponse("BuyGoldWithGems");
			EngineHost.RunFrame();
			Assert.Equal(500, g.Player.gold);
			Assert.Equal(18, g.Player.gems);
			Assert.Null(g.Overlay<PromptIAPPanel>());

			g.Buy(40);
			Assert.Equal(0, g.Player.gold);
			Assert.True(g.Player.HasItem(GameItemDatabase.FindByID(40)));

			g.Buy(25); // no gold left
			g.Overlay<PromptIAPPanel>().GetComponent<PromptIAPPanel>().CustomResponse("BuyGold");
			EngineHost.RunFrames(2);
			Assert.Equal(VendorType.WishShop, g.Store.vendorMenu.currentVendor.vendorType);
			Assert.Equal(new[] { 52 }, g.Listed().Keys);

			g.Store.SetMainMenu(); // closing the gold shop goes back to the store it came from
			EngineHost.RunFrames(2);
			Assert.Equal(ScreenType.StoreScreen, g.Screens.CurrentScreen);
			Assert.Equal(VendorType.Swamp, g.Store.vendorMenu.currentVendor.vendorType);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J21_InAppPurchaseFailsUnpaidAndWhenLetThroughUnlocksTurnsOffAdsAndSaves()
		{
			ShopGame g = ShopGame.Start();
			g.Store.RestoreTransactions();
			Assert.True(g.IapFeedback.gameObject.activeSelf);
			Assert.Equal("IAP_TRANSACTIONS_RESTORED_DESCRIPION_NO_PURCHASES", g.IapFeedback.messageBody.text);
			g.IapFeedback.OnClose();

			g.OpenVendor(VendorType.WishShop);
			g.Buy(50);
			Assert.True(g.IapFeedback.gameObject.activeSelf);
			Assert.Equal("IAP_PURCHASE_FAILED_TITLE", g.IapFeedback.title.text);
			Assert.False(g.Player.DoubleCoinReward);
			Assert.False(g.Player.NoAdsUnlocked);
			g.IapFeedback.OnClose();

			Unibiller.StandInAllowNextPurchase(ShopGame.DoubleCoinIap);
			g.Buy(50);
			EngineHost.RunFrames(2);
			Assert.Equal("IAP_PURCHASE_COMPLETE_TITLE", g.IapFeedback.title.text);
			Assert.True(g.Player.DoubleCoinReward);
			Assert.True(g.Player.NoAdsUnlocked);
			Assert.Equal(1, g.Player.IAPCounter);
			Assert.Equal(1, PlayerPrefs.GetInt("DoubleCoinReward"));
			Assert.Equal(1, PlayerPrefs.GetInt("NoAdsUnlocked"));
			Assert.False(g.Listed().ContainsKey(50)); // an owned unlock leaves the list

			// On a fresh install the billing record restores the owned unlock.
			Scenes.SetField(g.Player, "doubleCoinReward", false);
			Scenes.SetField(g.Player, "noAdsUnlocked", false);
			g.Store.RestoreTransactions();
			Assert.Equal("IAP_TRANSACTIONS_RESTORED_DESCRIPION_SUCCESS", g.IapFeedback.messageBody.text);
			Assert.True(g.Player.DoubleCoinReward);
			Assert.True(g.Player.NoAdsUnlocked);

			g.Screens.SetCharacterScreen();
			EngineHost.RunFrames(2);
			Assert.False(g.Banner.gameObject.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J22_RewardVideoCreditsTheTableRewardStartsItsCooldownAndBannersFollowTheScreen()
		{
			ShopGame g = ShopGame.Start();
			g.OpenVendor(VendorType.Swamp);
			Assert.False(g.Banner.gameObject.activeSelf);
			g.Screens.SetCharacterScreen();
			EngineHost.RunFrames(2);
			Assert.True(g.Banner.gameObject.activeSelf);

			EngineHost.RunSeconds(16);
			g.OpenVendor(VendorType.WishShop);
			g.Buy(51);
			PromptWatchVideo prompt = g.Overlay<PromptWatchVideo>().GetComponent<PromptWatchVideo>();
			prompt.OK();
			EngineHost.RunFrames(3);
			Assert.Equal(2 + 5, g.Player.gems);
			Assert.NotNull(g.Overlay<PromptCurrencyAwarded>());
			Assert.True(PlayerPrefs.HasKey("NextAdPlayTime_ShopScreenGem"));
			g.Overlay<PromptCurrencyAwarded>().GetComponent<PromptCurrencyAwarded>().OK();

			EngineHost.RunSeconds(31); // a new video is fetched, but the cooldown holds
			g.OpenVendor(VendorType.WishShop);
			g.Buy(51);
			Assert.True(g.Ads.GetIsCached(AdvertLocation.ShopScreenGem));
			Assert.Null(g.Overlay<PromptWatchVideo>());
			Assert.Equal(2 + 5, g.Player.gems);
			Assert.True(g.Ads.CanDisplayAd(AdvertLocation.ShopScreenGold)); // each location keeps its own cooldown

			// The game's one interstitial, the debug screen's: the PostGameAd row's source (Fyber) shows it, past the frequency.
			string log = MiniGameWorld.Logged(() => g.Ads.DisplayAd(AdvertLocation.PostGameAd, true));
			Assert.Contains("Fyber (stand-in): showing INTERSTITIAL", log);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J23_FacebookLikeRewardsOnceSocialRewardCreditsAndLoginNeedsASignIn()
		{
			ShopGame g = ShopGame.Start();
			g.OpenVendor(VendorType.WishShop);
			g.Buy(53);
			Assert.Contains("https://social.example/studio-page/", EngineHost.OpenedUrls);
			EngineHost.Pause(true);
			EngineHost.Pause(false);
			EngineHost.RunFrame();
			Assert.Equal(200, g.Player.gold);
			Assert.False(g.Listed().ContainsKey(53));
			EngineHost.Pause(true);
			EngineHost.Pause(false);
			Assert.Equal(200, g.Player.gold);

			MessageManager.SendToListeners(new Message(null, MessageID.SocialReward, "gold:30;gems:4"));
			Assert.Equal(230, g.Player.gold);
			Assert.Equal(6, g.Player.gems);

			int loggedIn = 0;
			MessageManager.RegisterListener(MessageID.OnSocialLoggedIn, g.Facebook.gameObject, m => loggedIn++);
			g.System.FacebookLogin();
			Assert.False(g.Facebook.IsLoggedIn);
			Assert.Equal(0, loggedIn);
			g.System.FacebookLogout();
			Assert.False(g.Facebook.IsLoggedIn);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void PurchaseRules_EarlyFeatureExactBalanceCurrencyPackAndStackLimit()
		{
			List<BaseItem> items = ShopGame.Catalogue();
			items.Add(new BaseItem { id16 = 60, itemType = BaseItem.ItemType.UnlocksFeature, unlockFeature = "Gallery", unlockLevel = 20, purchaseCost = 30, purchaseCurrency = CurrencyTypes.Gold });
			items.Add(new BaseItem { id16 = 61, itemType = BaseItem.ItemType.Potions, unlockLevel = 20, purchaseCost = 30, purchaseEarlyCost = 2, purchaseCurrency = CurrencyTypes.Gems, numUses = 1 });
			items.Add(new BaseItem { id16 = 62, itemType = BaseItem.ItemType.Potions, unlockLevel = 1, purchaseCost = 1, purchaseCurrency = CurrencyTypes.Gold, numUses = 1, stackLimit = 1, maxAllowed = 1 });
			ShopGame g = ShopGame.Start(items);
			Player p = g.Player;
			Func<int, BaseItem> item = GameItemDatabase.FindByID;

			Assert.Equal(Player.PurchaseResult.Success, p.PurchaseItem(item(60))); // features skip the level check
			Assert.Equal(70, p.gold);
			Assert.Equal(Player.PurchaseResult.ItemLocked, p.PurchaseItem(item(61)));
			Assert.Equal(Player.PurchaseResult.Success, p.PurchaseItem(item(61), true)); // early: early price, no level check
			Assert.Equal(0, p.gems);
			Assert.Equal(Player.PurchaseResult.FailNotEnoughGems, p.PurchaseItem(item(52)));
			p.AddGems(10);
			Assert.Equal(Player.PurchaseResult.Success, p.PurchaseItem(item(52))); // exactly enough
			Assert.Equal(0, p.gems);
			Assert.Equal(1070, p.gold);
			Assert.Equal(0, g.Owned(52)); // currency is credited, not stored

			Assert.Equal(Player.PurchaseResult.Success, p.PurchaseItem(item(62)));
			Assert.Equal(Player.PurchaseResult.FailStackLimitReached, p.PurchaseItem(item(62)));
			Assert.Equal(1069, p.gold);
			Assert.Equal(Player.PurchaseResult.WrongType, p.PurchaseItem(item(50)));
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
