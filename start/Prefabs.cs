using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameStart
{
	// The prefabs that the host would hold: those the start-up loads from Resources (the screens, in ScreenPrefabs,
	// the mini-game UIs, in GamePrefabs, and the backgrounds) and those the scenes' inspector fields name
	// (GameModule's, the dialogs and overlays).
	public static class Prefabs
	{
		public static readonly string[] ScreenNames = { "CharacterScreen", "BookScreen", "StoreScreen", "LevelUpScreen", "CharacterMiniGameScreen", "ResultScreen", "LevelMapScreen", "CoverScreen", "DailyPrizeScreen", "SettingsScreen", "CustomizationScreen", "CharacterSelectScreen", "GameSelectScreen", "FeedingScreen", "ColouringScreen" };
		public static readonly string[] DebugScreenNames = { "DebugScreen", "DebugCharacterAnimScreen" };

		// Item ids the start-up and the defaults name.
		public const int Carrot = 25;
		public const int Lettuce = 26;
		public const int Radish = 27;
		public const int UnlockBenjamin = 40;
		public const int UnlockLily = 41;
		public const int MusicBox = 60;
		public const int PetersHouseExterior = 70;

		public static void Register()
		{
			ScreenPrefabs.Register();
			GamePrefabs.Register();
			foreach (Backgrounds b in Enum.GetValues(typeof(Backgrounds)))
			{
				if (b != Backgrounds.Any && b != Backgrounds.Dorm)
				{
					string name = b.ToString();
					EngineHost.RegisterPrefab("Backgrounds/" + name, () => Background(name));
				}
			}
		}

		// ---- GameModule's prefabs ----

		// The catalogue entries that start-up and the defaults name: the start food (Player.InitDefault), a few
		// foods, the characters' unlock items, a mini-game item, the first background and the wish shop.
		public static GameObject ItemDatabase()
		{
			return Plain("GameItemDatabase", db =>
			{
				List<BaseItem> items = db.AddComponent<GameItemDatabase>().items;
				items.Add(Food(Carrot, "ITEM_CARROT", 10, 20));
				items.Add(Food(Lettuce, "ITEM_LETTUCE", 15, 30));
				items.Add(Food(Radish, "ITEM_RADISH", 20, 40));
				items.AddRange(MoreFoods());
				items.AddRange(WishShop());
				items.Add(Unlock(UnlockBenjamin, "ITEM_UNLOCK_BENJAMIN", "Character.Donkey", 4, 100));
				items.Add(Unlock(UnlockLily, "ITEM_UNLOCK_LILY", "Character.Puss", 6, 150));

				BaseItem game = Item(MusicBox, BaseItem.ItemType.MiniGameObjects, "ITEM_MUSICBOX");
				game.actions.Add(Actions.EnterMiniGame_MusicBox);
				game.usableCharacters.Add(CharacterType.Peter);
				game.numUses = 0;
				game.unlockLevel = 1;
				items.Add(game);
				items.AddRange(GamePrefabs.MiniGameItems());

				BaseItem background = Item(PetersHouseExterior, BaseItem.ItemType.Background, "ITEM_BG_PETERSHOUSEEXTERIOR");
				background.onUseCustom1 = (int)Backgrounds.PetersHouseExterior;
				background.unlockLevel = 1;
				items.Add(background);
				items.AddRange(BookItems());
			});
		}

		public static BaseItem Item(int id, BaseItem.ItemType type, string nameKey)
		{
			BaseItem item = new BaseItem();
			item.id16 = id;
			item.itemType = type;
			item.nameStrID = nameKey;
			item.iconName = nameKey.ToLowerInvariant();
			// Unity's serialiser leaves an inspector array empty, never null.
			item.voClips = new AudioClip[0];
			return item;
		}

		// The foods the debug screen's cheats name, as the swamp and the bakery sell them: Benjamin's favourite (only he
		// eats it), the onion plus (for gems, once every ten minutes), the large onion (from level 3) and one coming soon.
		public const int BenjaminsFavourite = 34;
		public const int ComingSoonCake = 35;
		public const int OnionPlus = 81;
		public const int LargeOnion = 110;

		static List<BaseItem> MoreFoods()
		{
			BaseItem favourite = Food(BenjaminsFavourite, "ITEM_FAVOURITE_BENJAMIN", 30, 40);
			favourite.usableCharacters[0] = CharacterType.Benjamin;
			BaseItem onionPlus = Food(OnionPlus, "ITEM_ONION_PLUS", 2, 60);
			onionPlus.vendorType = VendorType.Bakery;
			onionPlus.purchaseCurrency = CurrencyTypes.Gems;
			onionPlus.purchaseCooldown = 600;
			BaseItem largeOnion = Food(LargeOnion, "ITEM_LARGE_ONION", 50, 80);
			largeOnion.vendorType = VendorType.Bakery;
			largeOnion.unlockLevel = 3;
			BaseItem cake = Food(ComingSoonCake, "ITEM_CAKE", 40, 50);
			cake.vendorType = VendorType.Bakery;
			cake.comingSoon = true;
			return new List<BaseItem> { favourite, onionPlus, largeOnion, cake };
		}

		// The wish shop's items that the code names: the gold pack (bought with gems; the gold top-up prompt prices the
		// missing gold by it), the gem and gold videos, the in-app purchases (the double-coin boost, one-time, and the gem
		// pack, whose gems the billing inventory, start/Resources/unibillInventory.json, credits) and the Facebook like.
		public const int GoldPack = 120;
		public const int GemVideo = 121;
		public const int DoubleCoinBoost = 122;
		public const int FacebookLike = 123;
		public const int GoldVideo = 124;
		public const int GemPack = 125;
		public const string DoubleCoinBoostIap = "doublecoinrewardboost";
		public const string GemPackIap = "gems.small";

		static List<BaseItem> WishShop()
		{
			BaseItem pack = Wish(GoldPack, BaseItem.ItemType.PurchaseCurrency);
			pack.purchaseCost = 10;
			pack.purchaseCurrency = CurrencyTypes.Gems;
			pack.rewardGold = 1000;
			BaseItem video = Wish(GemVideo, BaseItem.ItemType.PurchaseCurrency);
			video.purchaseAction = PurchaseAction.PlayGemRewardVideo;
			BaseItem boost = Wish(DoubleCoinBoost, BaseItem.ItemType.IAPurchase);
			boost.inAppPurchaseID = DoubleCoinBoostIap;
			BaseItem like = Wish(FacebookLike, BaseItem.ItemType.Social);
			like.purchaseAction = PurchaseAction.LikeUsOnFacebook;
			like.rewardGold = 100;
			BaseItem goldVideo = Wish(GoldVideo, BaseItem.ItemType.PurchaseCurrency);
			goldVideo.purchaseAction = PurchaseAction.PlayGoldRewardVideo;
			BaseItem gems = Wish(GemPack, BaseItem.ItemType.IAPurchase);
			gems.inAppPurchaseID = GemPackIap;
			return new List<BaseItem> { pack, video, boost, like, goldVideo, gems };
		}

		static BaseItem Wish(int id, BaseItem.ItemType type)
		{
			BaseItem item = Item(id, type, "ITEM_WISH_" + id);
			item.vendorType = VendorType.WishShop;
			item.unlockLevel = 1;
			item.numUses = 1;
			return item;
		}

		// A food the swamp sells.
		static BaseItem Food(int id, string nameKey, int cost, int rewardFood)
		{
			BaseItem item = Item(id, BaseItem.ItemType.Food, nameKey);
			item.vendorType = VendorType.Swamp;
			item.purchaseCost = cost;
			item.purchaseCurrency = CurrencyTypes.Gold;
			item.rewardFood = rewardFood;
			item.numUses = 1;
			item.unlockLevel = 1;
			item.usableCharacters.Add(CharacterType.AnyCharacter);
			item.actions.Add(Actions.Food_Normal);
			return item;
		}

		// A character's unlock: free at its level, or bought before it for gems on the locked character's popup
		// (Player.PurchaseUnlockItemEarly charges the item's purchase price).
		static BaseItem Unlock(int id, string nameKey, string feature, int level, int gems)
		{
			BaseItem item = Item(id, BaseItem.ItemType.UnlocksFeature, nameKey);
			item.unlockFeature = feature;
			item.unlockLevel = level;
			item.purchaseCost = gems;
			item.purchaseCurrency = CurrencyTypes.Gems;
			return item;
		}

		// The story book's journal items (the bundled StoryBookDataConfig's pages 2-4: awarded, never gifted), the
		// colouring picture with its PaintCraft page, the colouring screen's paints and stamp (gifted from level 1), two
		// more backgrounds (their early unlock priced in gems by the wish shop's gold pack).
		public const int Sticker = 501;
		public const int Postcard = 502;
		public const int ColouringPicture = 503;
		public const int Sticker2 = 504;
		public const int RedPaint = 511;
		public const int BluePaint = 512;
		public const int Stamp = 513;
		public const int PetersHouseInterior = 71;
		public const int PetersBedroom = 72;

		static List<BaseItem> BookItems()
		{
			BaseItem picture = Journal(ColouringPicture, BaseItem.ItemType.Colouring, "ITEM_COLOURING");
			picture.colouringConfig = ScriptableObject.CreateInstance<PaintCraft.Canvas.Configs.ColoringPageConfig>();
			picture.colouringConfig.UniqueId = "page503";
			BaseItem stamp = Usable(Stamp, BaseItem.ItemType.Stamps, "ITEM_STAMP", Color.white);
			stamp.iconTexture = new Texture2D(4, 4);
			return new List<BaseItem>
			{
				Journal(Sticker, BaseItem.ItemType.Postcard, "ITEM_STICKER"), Journal(Postcard, BaseItem.ItemType.Print, "ITEM_POSTCARD"), picture,
				Journal(Sticker2, BaseItem.ItemType.Postcard, "ITEM_STICKER_2"), Usable(RedPaint, BaseItem.ItemType.Paints, "ITEM_RED", Color.red),
				Usable(BluePaint, BaseItem.ItemType.Paints, "ITEM_BLUE", Color.blue), stamp,
				BackgroundItem(PetersHouseInterior, Backgrounds.PetersHouseInterior, 1, 100, 0),
				BackgroundItem(PetersBedroom, Backgrounds.PetersBedroom, 5, 300, 200),
			};
		}

		// A journal item: one use, so the player is not gifted it with the free items of a level.
		static BaseItem Journal(int id, BaseItem.ItemType type, string nameKey)
		{
			BaseItem item = Item(id, type, nameKey);
			item.numUses = 1;
			return item;
		}

		// A paint (its colour) or stamp that any character's colouring screen lists.
		static BaseItem Usable(int id, BaseItem.ItemType type, string nameKey, Color colour)
		{
			BaseItem item = Item(id, type, nameKey);
			item.usableCharacters.Add(CharacterType.AnyCharacter);
			item.unlockLevel = 1;
			item.onUseCustom2 = colour;
			return item;
		}

		// A background bought for gold from its level, or unlocked early before it.
		static BaseItem BackgroundItem(int id, Backgrounds b, int level, int cost, int earlyCost)
		{
			BaseItem item = Item(id, BaseItem.ItemType.Background, "ITEM_BG_" + b.ToString().ToUpperInvariant());
			item.onUseCustom1 = (int)b;
			item.unlockLevel = level;
			item.purchaseCost = cost;
			item.purchaseEarlyCost = earlyCost;
			item.purchaseCurrency = CurrencyTypes.Gold;
			return item;
		}

		// The shop's vendors, one of each type.
		public static GameObject Vendors()
		{
			return Plain("Vendors", go =>
			{
				Vendors vendors = go.AddComponent<Vendors>();
				foreach (VendorType type in Enum.GetValues(typeof(VendorType)))
				{
					if (type != VendorType.NotSet)
					{
						Vendor v = ScreenPrefabs.Add<Vendor>(go, type.ToString());
						v.vendorType = type;
						v.VendorTitleStringID = "SHOP_" + type;
						vendors.vendors.Add(v);
					}
				}
			});
		}

		public static GameObject IAPFeedback()
		{
			return Plain("InAppPurchaseFeedback", go =>
			{
				InAppPurchaseFeedback feedback = go.AddComponent<InAppPurchaseFeedback>();
				// In front of the screens, with its close button at a place of its own.
				go.AddComponent<UIPanel>().depth = 20;
				ScreenPrefabs.Button(go, "FeedbackCloseButton", 0f, 150f, feedback, "OnClose");
				feedback.title = Scenes.Child(go, "Title").AddComponent<UILabel>();
				feedback.messageBody = Scenes.Child(go, "Body").AddComponent<UILabel>();
				feedback.itemSprite = Scenes.Child(go, "ItemSprite").AddComponent<UISprite>();
				feedback.radial = Scenes.Child(go, "Radial");
				feedback.restoreItemTable = Scenes.Child(go, "RestoreItemTable").AddComponent<UITable>();
				for (int i = 0; i < 3; i++)
				{
					Scenes.Child(feedback.restoreItemTable.gameObject, "Item" + i).AddComponent<UISprite>();
				}
			});
		}

		public static GameObject IAPNotReady()
		{
			return Plain("IAPNotReady", go =>
			{
				IAPNotReadyDialog dialog = go.AddComponent<IAPNotReadyDialog>();
				dialog.checkInternetConnectionLabel = Scenes.Child(go, "CheckInternetConnection").AddComponent<UILabel>();
				dialog.contactingStore = Scenes.Child(go, "ContactingStore").AddComponent<UILabel>();
			});
		}

		// ---- ScreenManager's dialogs and overlays ----

		// The box a dialog shows: icon, text and button label.
		public static GameObject MessageBox(string name, params string[] responses)
		{
			return Plain(name, go => AddMessageBox(go, responses));
		}

		// OK, Cancel, and a button for each custom response: the box reports it by the button's name.
		static MessageBox AddMessageBox(GameObject go, params string[] responses)
		{
			MessageBox box = AddBox(go);
			Button(go, "OKButton", box.OnOK, -150f);
			Button(go, "CancelButton", box.OnCancel, 150f);
			for (int i = 0; i < responses.Length; i++)
			{
				Button(go, responses[i], box.OnCustomResponse, -150f + 300f * i, -300f);
			}
			return box;
		}

		// The box's icon, text and button label.
		static MessageBox AddBox(GameObject go)
		{
			MessageBox box = go.AddComponent<MessageBox>();
			box.iconSprite = ScreenPrefabs.Add<UISprite>(go, "Icon");
			box.TextLabel = ScreenPrefabs.Add<UILabel>(go, "Text");
			box.buttonLabel = ScreenPrefabs.Add<UILabel>(go, "ButtonText");
			return box;
		}

		// A button of a box, at its own place; its click calls the cloned box's own handler.
		static void Button(GameObject parent, string name, EventDelegate.Callback onClick, float x = 0f, float y = -200f)
		{
			ScreenPrefabs.Button(parent, name, x, y, (MonoBehaviour)onClick.Target, onClick.Method.Name);
		}

		public static GameObject ExitGameDialog()
		{
			return Plain("ExitGameDialog", go => go.AddComponent<ExitGameDialog>().MessageBoxPrefab = MessageBox("ExitGameBox"));
		}

		public static GameObject PromptIAP()
		{
			return Plain("PromptIAP", go => go.AddComponent<PromptIAPPanel>().goldModal = MessageBox("GoldModal", "BuyGoldWithGems", "BuyGold"));
		}

		public static GameObject WatchVideoPrompt()
		{
			return Plain("PromptWatchVideo", go => go.AddComponent<PromptWatchVideo>().watchVideoModal = Plain("WatchVideoModal", box =>
			{
				AddMessageBox(box);
				GameObject button = Scenes.Child(Scenes.Child(box, "Background"), "PlayVideoButton");
				ScreenPrefabs.Add<UILabel>(Scenes.Child(button, "GetGold"), "Label");
				ScreenPrefabs.Add<UILabel>(Scenes.Child(button, "GetGems"), "Label");
			}));
		}

		public static GameObject CurrencyAwardedPrompt()
		{
			return Plain("PromptCurrencyAwarded", go => go.AddComponent<PromptCurrencyAwarded>().MessageBoxPrefab = MessageBox("AwardBox"));
		}

		public static GameObject RateAppModal()
		{
			return Plain("RateAppModal", AddRateAppModal);
		}

		public static void AddRateAppModal(GameObject go)
		{
			RateAppModal modal = go.AddComponent<RateAppModal>();
			// The box, in front of the screens, answers by the pressed button's name: "yes" or "no".
			modal.modalPrefab = Plain("RateAppBox", b =>
			{
				b.AddComponent<UIPanel>().depth = 20;
				MessageBox box = AddBox(b);
				ScreenPrefabs.Button(b, "yes", -150f, -100f, box, "OnCustomResponse");
				ScreenPrefabs.Button(b, "no", 150f, -100f, box, "OnCustomResponse");
			});
			modal.localizationStrings = new[] { "RATE_ENJOYING", "RATE_RATE_US", "RATE_FEEDBACK" };
		}

		// The tutorial's info panel.
		public static GameObject InfoOverlay()
		{
			return Plain("InfoOverlay", go =>
			{
				InfoOverlay o = go.AddComponent<InfoOverlay>();
				// In front of the screens.
				go.AddComponent<UIPanel>().depth = 20;
				o.CloseOverlaySound = GameUISounds.SoundFXs.CloseWindow;
				o.DeselectButton = ScreenPrefabs.Add<UIWidget>(go, "Deselect");
				// A tap on it dismisses the panel: Hide, its argument (immediatly) left unlinked, so false.
				o.DeselectButton.gameObject.AddComponent<BoxCollider>();
				EventDelegate hide = new EventDelegate(o, "Hide");
				hide.parameters[0] = new EventDelegate.Parameter();
				o.DeselectButton.gameObject.AddComponent<UIButton>().onClick.Add(hide);
				o.InfoLabel = ScreenPrefabs.Add<UILabel>(go, "Label");
				o.InfoBox = ScreenPrefabs.Add<UISprite>(go, "Box");
				o.CheckWidget = ScreenPrefabs.Add<UISprite>(go, "Check");
				o.CheckIcon = ScreenPrefabs.Add<UISprite>(o.CheckWidget.gameObject, "Tick");
				o.TopAnchor = ScreenPrefabs.Add<UIWidget>(go, "Top");
				o.CenterAnchor = ScreenPrefabs.Add<UIWidget>(go, "Centre");
				o.BottomAnchor = ScreenPrefabs.Add<UIWidget>(go, "Bottom");
			});
		}

		// ---- backgrounds ----

		public static GameObject Background(string name)
		{
			GameObject go = new GameObject(name);
			Background background = go.AddComponent<Background>();
			background.modelRootTransform = Scenes.Child(go, "ModelRoot").transform;
			background.ambientTrack = Scenes.Clip("Music/" + name);
			go.AddComponent<LightController>();

			// The scenery surprise: a bush off to the side that rewards a tap with a chance of food, with the paw print
			// that hints at it until it has been tapped.
			GameObject bush = Scenes.Child(go, "Bush");
			bush.transform.localPosition = new Vector3(6f, -2f, 20f);
			bush.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
			InteractiveLocationItem item = bush.AddComponent<InteractiveLocationItem>();
			item.locationID = (int)Enum.Parse(typeof(Backgrounds), name);
			item.spawnReward = Scenes.Child(bush, "SpawnReward").transform;
			item.tweenType = ETweenType.Scale;
			item.foodIndex = new[] { Carrot, Lettuce, Radish };
			item.pawPrintControllerScript = go.AddComponent<PawPrintController>();
			GameObject paw = Scenes.Child(bush, "PawPrint");
			paw.AddComponent<TweenScale>().enabled = false;
			item.pawPrintFadeScript = paw.AddComponent<PawPrintFade>();
			item.pawPrintFadeScript.pawPrintControllerScript = item.pawPrintControllerScript;
			item.pawPrintFadeScript.interactiveLocationItemScript = item;
			return go;
		}

		// ---- helpers ----

		// A prefab named by an inspector field only (not loaded by path): an asset with the given components.
		public static GameObject Plain(string name, params Type[] components)
		{
			return Plain(name, go =>
			{
				foreach (Type t in components)
				{
					go.AddComponent(t);
				}
			});
		}

		public static GameObject Plain(string name, Action<GameObject> build)
		{
			return EngineHost.RegisterPrefab("Inspector/" + name, () =>
			{
				GameObject go = new GameObject(name);
				build(go);
				return go;
			});
		}
	}
}
