using System.Collections.Generic;
using PaintCraft.Canvas.Configs;
using PaintCraft.Controllers;
using PaintCraft.Tools;
using UnityEngine;

namespace GameStart
{
	// The screen prefabs under Resources/Screens (ScreenManager.screenPrefabPaths and the loading screen), each
	// with the objects and inspector values its code reads.
	public static class ScreenPrefabs
	{
		public static void Register()
		{
			EngineHost.RegisterPrefab("Screens/LoadingScreen", LoadingScreen);
			EngineHost.RegisterPrefab("Screens/CharacterScreen", CharacterScreen);
			EngineHost.RegisterPrefab("Screens/StoreScreen", StoreScreen);
			EngineHost.RegisterPrefab("Screens/BookScreen", BookScreen);
			EngineHost.RegisterPrefab("Screens/LevelUpScreen", LevelUpScreen);
			EngineHost.RegisterPrefab("Screens/CharacterMiniGameScreen", CharacterMiniGameScreen);
			EngineHost.RegisterPrefab("Screens/ResultScreen", () => Screen<ResultScreen>(ScreenType.ResultScreen, true).gameObject);
			EngineHost.RegisterPrefab("Screens/LevelMapScreen", LevelMapScreen);
			EngineHost.RegisterPrefab("Screens/CoverScreen", () => Screen<CoverScreen>(ScreenType.CoverScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/DailyPrizeScreen", DailyPrizeScreen);
			EngineHost.RegisterPrefab("Screens/SettingsScreen", SettingsScreen);
			EngineHost.RegisterPrefab("Screens/CustomizationScreen", CustomizationScreen);
			EngineHost.RegisterPrefab("Screens/CharacterSelectScreen", CharacterSelectScreen);
			EngineHost.RegisterPrefab("Screens/GameSelectScreen", GameSelectScreen);
			EngineHost.RegisterPrefab("Screens/FeedingScreen", FeedingScreen);
			EngineHost.RegisterPrefab("Screens/ColouringScreen", ColouringScreen);
			EngineHost.RegisterPrefab("Screens/DebugScreen", DebugScreen);
			EngineHost.RegisterPrefab("Screens/DebugCharacterAnimScreen", () => Screen<DebugCharacterAnimScreen>(ScreenType.DebugCharacterAnimScreen).gameObject);
		}

		// A screen prefab: the screen's component (with the UIWidget it requires) and its type, stored inactive.
		public static T Screen<T>(ScreenType type, bool withCharacter = false) where T : ScreenBase
		{
			GameObject go = new GameObject(typeof(T).Name);
			T screen = go.AddComponent<T>();
			screen._ScreenType = type;
			screen._HasCharacter = withCharacter;
			screen._HasBackground = withCharacter;
			screen.screenTransitionTweens = new List<ScreenBase.NamedTween>();
			go.SetActive(false);
			return screen;
		}

		public static T Add<T>(GameObject parent, string name) where T : Component
		{
			return Scenes.Child(parent, name).AddComponent<T>();
		}

		// A control the player touches at a place of its own: a sprite with a collider.
		public static GameObject Control(GameObject parent, string name, float x, float y)
		{
			UISprite sprite = Add<UISprite>(parent, name);
			sprite.transform.localPosition = new Vector3(x, y, 0f);
			sprite.gameObject.AddComponent<BoxCollider>();
			return sprite.gameObject;
		}

		// A button whose click calls the script's handler.
		public static UIButton Button(GameObject parent, string name, float x, float y, MonoBehaviour target, string method)
		{
			UIButton button = Control(parent, name, x, y).AddComponent<UIButton>();
			button.onClick.Add(new EventDelegate(target, method));
			return button;
		}

		// The game's button that opens a screen when a touch ends on it.
		public static GameObject ScreenButton(GameObject parent, string name, float x, float y, ScreenType type, int data = 0)
		{
			ChangeScreenButton button = Control(parent, name, x, y).AddComponent<ChangeScreenButton>();
			button.screenType = type;
			button.data = data;
			return button.gameObject;
		}

		// A tween that waits to be played.
		public static T Tween<T>(GameObject parent, string name) where T : UITweener
		{
			T t = Add<T>(parent, name);
			t.enabled = false;
			return t;
		}

		public static GameObject LoadingScreen()
		{
			LoadingScreen screen = Screen<LoadingScreen>(ScreenType.LoadingScreen);
			GameObject go = screen.gameObject;
			screen.TipLabel = Add<UILabel>(go, "TipLabel");
			screen.debugLoadText = Add<UILabel>(go, "DebugLoadText");
			for (int i = 0; i < screen.loadingCarrotArray.Length; i++)
			{
				screen.loadingCarrotArray[i] = Scenes.Child(go, "Carrot" + i);
			}
			screen.preLoadFonts = Scenes.Child(go, "PreLoadFonts");
			screen.preLoadFonts.SetActive(false);
			Add<PreLoadTextures>(go, "PreLoadTextures");
			return go;
		}

		// The pet's screen: its buttons, the award display and the quest thought bubble.
		public static GameObject CharacterScreen()
		{
			CharacterScreen screen = Screen<CharacterScreen>(ScreenType.CharacterScreen, true);
			// The screen the advert table's GameMainMenuScreen banner row names: it shows the banner.
			screen._HasAdvertising = true;
			GameObject go = screen.gameObject;
			// The buttons sit along the screen's edges, off the pet: the mini-game button, and those that open a screen.
			screen.miniGameButton = Button(go, "MiniGameButton", -600f, -300f, screen, "OnMiniGame").gameObject;
			screen.journalButton = ScreenButton(go, "JournalButton", -600f, 300f, ScreenType.BookScreen);
			screen.foodButton = ScreenButton(go, "FoodButton", -450f, -300f, ScreenType.FeedingScreen);
			ScreenButton(go, "CharacterSelectButton", -450f, 300f, ScreenType.CharacterSelectScreen);
			GameObject storeButton = ScreenButton(go, "StoreButton", -300f, 300f, ScreenType.StoreScreen);
			GameObject gameSelectButton = ScreenButton(go, "GameSelectButton", -300f, -300f, ScreenType.GameSelectScreen);
			ScreenButton(go, "LevelMapButton", -150f, 300f, ScreenType.LevelMapScreen);
			GameObject backgroundsButton = ScreenButton(go, "BackgroundsButton", 0f, 300f, ScreenType.CustomizationScreen);
			GameObject dailyChestButton = ScreenButton(go, "DailyChestButton", 150f, 300f, ScreenType.DailyRewardScreen);
			// The currency counters' buttons open the store's gem and gold offers.
			ScreenButton(go, "GemsButton", 300f, 300f, ScreenType.StoreScreenGems);
			ScreenButton(go, "GoldButton", 450f, 300f, ScreenType.StoreScreenGold);
			ScreenButton(go, "SettingsButton", 600f, 300f, ScreenType.SettingsScreen);
			AdBubble(go);
			// The "new" markers on the buttons of what they announce.
			SignPost<BookSignPostToggle>(screen.journalButton, SignPostManager.SignPostType.StoryBook, SignPostTweenType.bookTweenScale).originalBook = screen.journalButton.GetComponent<UISprite>();
			SignPost<SignPostToggle>(storeButton, SignPostManager.SignPostType.ItemShop, SignPostTweenType.defaultTweenScale);
			SignPost<SignPostToggle>(gameSelectButton, SignPostManager.SignPostType.Chest, SignPostTweenType.chestTweenScale);
			SignPost<SignPostToggle>(backgroundsButton, SignPostManager.SignPostType.MapButton, SignPostTweenType.defaultTweenScale);
			SignPost<SignPostToggle>(dailyChestButton, SignPostManager.SignPostType.DailyChallenge, SignPostTweenType.dailyChallangeTweenScale);

			AwardManager awards = Add<AwardManager>(go, "AwardManager");
			awards.awardRoot = Scenes.Child(awards.gameObject, "AwardRoot");
			awards.awardRoot.AddComponent<UIGrid>();
			awards.awardItems = new List<SpriteOrTextureController> { Add<SpriteOrTextureController>(awards.awardRoot, "Icon") };
			awards.awardCount = Add<UILabel>(awards.awardRoot, "Count");
			awards.fullscreenButton = Scenes.Child(awards.gameObject, "FullscreenButton");
			awards.journalDestination = Scenes.Child(go, "JournalDestination");
			awards.foodDestination = Scenes.Child(go, "FoodDestination");

			QuestManager quests = Add<QuestManager>(go, "QuestManager");
			quests.thoughtBubbleRoot = Button(quests.gameObject, "ThoughtBubble", 300f, 100f, quests, "OnPressThoughtBubble").gameObject;
			quests.thoughtBubbleIcon = Add<UISprite>(quests.thoughtBubbleRoot, "Icon");
			quests.thoughtBubbleTexture = Add<UITexture>(quests.thoughtBubbleRoot, "Texture");
			quests.thoughtBubbleCount = Add<UILabel>(Scenes.Child(quests.thoughtBubbleRoot, "CountRoot"), "Count");

			// The locked character's unlock popups, shown under the box: they fade in and out over a collider that takes
			// the touches behind them, and the fade's end calls the box back, which puts them away once faded out.
			PopupInfoBox box = Add<PopupInfoBox>(go, "PopupInfoBox");
			GameObject popups = Scenes.Child(box.gameObject, "AllPopups");
			popups.AddComponent<BoxCollider>();
			box.allPopups = popups;
			box.popupsAlpha = popups.AddComponent<UIWidget>();
			box.popupsAlpha.width = 2000;
			box.popupsAlpha.height = 720;
			box.popupsAlpha.alpha = 0f;
			box.tweenPopup = popups.AddComponent<TweenAlpha>();
			box.tweenPopup.from = 0f;
			box.tweenPopup.duration = 0.3f;
			box.tweenPopup.enabled = false;
			box.tweenPopup.onFinished.Add(new EventDelegate(box, "OnFinishTween"));
			box.donkeyUnlockPopupPrefab = Prefabs.Plain("DonkeyUnlockPopup", p => UnlockDialog(p, CharacterType.Benjamin, "OnPurchaseDonkeyUnlockEarly"));
			box.pussUnlockPopupPrefab = Prefabs.Plain("PussUnlockPopup", p => UnlockDialog(p, CharacterType.Lily, "OnPurchasePussUnlockEarly"));
			return go;
		}

		// The bubble that offers a gem or gold reward video while one can be shown, at the bottom right clear of the other
		// buttons: a tap pops it (PopBubble), which opens the watch-video prompt.
		static void AdBubble(GameObject screen)
		{
			AdBubbleButton ad = Add<AdBubbleButton>(screen, "AdBubble");
			ad.onOffToggleObject = Scenes.Child(ad.gameObject, "Shown");
			UIButton pop = Button(ad.onOffToggleObject, "AdBubbleButton", 0f, 0f, ad, "PopBubble");
			ad.bubble = pop.GetComponent<UISprite>();
			ad.bubbleAlphaTween = Fade(pop.gameObject);
			ad.gem = Add<UISprite>(pop.gameObject, "Gem");
			ad.gemAlphaTween = Fade(ad.gem.gameObject);
			ad.gold = Add<UISprite>(pop.gameObject, "Gold");
			ad.goldAlphaTween = Fade(ad.gold.gameObject);
			ad.particles = Add<ParticleSystem>(pop.gameObject, "Particles");
			// Moved once built, so that its parts move with it.
			ad.transform.localPosition = new Vector3(450f, -300f, 0f);
		}

		// A widget's fade that waits to be played: forward hides the widget, reverse shows it.
		static TweenAlpha Fade(GameObject widget)
		{
			TweenAlpha fade = widget.AddComponent<TweenAlpha>();
			fade.to = 0f;
			fade.enabled = false;
			return fade;
		}

		// A character's unlock popup: its unlock level, and the button that buys it early, whose click goes up to the
		// box that shows the popup.
		static void UnlockDialog(GameObject go, CharacterType character, string purchase)
		{
			BuyCharacterDialog dialog = go.AddComponent<BuyCharacterDialog>();
			dialog.character = character;
			dialog.unlockLevelLabel = Add<UILabel>(go, "Level");
			GameObject buy = Control(go, "UnlockEarlyButton", 0f, -150f);
			buy.GetComponent<UISprite>().depth = 1;
			SendMessageUp up = buy.AddComponent<SendMessageUp>();
			up.message = purchase;
			buy.AddComponent<UIButton>().onClick.Add(new EventDelegate(up, "SendUpwards"));
		}

		public static GameObject CharacterSelectScreen()
		{
			CharacterSelectScreen screen = Screen<CharacterSelectScreen>(ScreenType.CharacterSelectScreen);
			// The pets' buttons side by side.
			float x = -300f;
			foreach (CharacterType c in new[] { CharacterType.Peter, CharacterType.Benjamin, CharacterType.Lily })
			{
				SelectCharacterButton button = Control(screen.gameObject, "Select" + c, x, 0f).AddComponent<SelectCharacterButton>();
				x += 300f;
				button.characterType = c;
				button.btnAttract = button.gameObject.AddComponent<CharacterSelectAttract>();
				button.btnAttract.objectToAnimate = button.gameObject;
			}
			ScreenButton(screen.gameObject, "CloseButton", 560f, 300f, ScreenType.CharacterScreen);
			return screen.gameObject;
		}

		// The owned mini-games, one button a slot: a slot for each of the catalogue's mini-game items (one a mini-game
		// action, the music box's among them), in rows of five.
		public static GameObject GameSelectScreen()
		{
			GameSelectScreen screen = Screen<GameSelectScreen>(ScreenType.GameSelectScreen);
			screen.gameSlots = new GameObject[Actions.MiniGameEnd - Actions.MiniGameBegin - 1];
			for (int i = 0; i < screen.gameSlots.Length; i++)
			{
				screen.gameSlots[i] = Scenes.Child(screen.gameObject, "Slot" + i);
				screen.gameSlots[i].transform.localPosition = new Vector3(-400f + 200f * (i % 5), 150f - 200f * (i / 5), 0f);
			}
			screen.gameItemButtonPrefab = Prefabs.Plain("GameButton", b =>
			{
				b.AddComponent<UISprite>();
				b.AddComponent<BoxCollider>();
				GameItemButton button = ItemButton(b);
				button.signPosting.AddComponent<UISprite>();
				button.signPosting.AddComponent<TweenScale>();
			});
			ScreenButton(screen.gameObject, "CloseButton", 560f, 300f, ScreenType.CharacterScreen);
			return screen.gameObject;
		}

		public static GameObject CharacterMiniGameScreen()
		{
			CharacterMiniGameScreen screen = Screen<CharacterMiniGameScreen>(ScreenType.CharacterMiniGameScreen, true);
			screen.safeAreaRoot = Scenes.Child(screen.gameObject, "SafeAreaRoot");
			screen.safeAreaRoot.AddComponent<UIWidget>();
			return screen.gameObject;
		}

		// ---- feeding ----

		public static GameObject FeedingScreen()
		{
			FeedingScreen screen = Screen<FeedingScreen>(ScreenType.FeedingScreen, true);
			GameObject go = screen.gameObject;
			// The tray along the bottom: the foods between the list's arrows.
			ItemList list = Add<ItemList>(go, "ItemList");
			screen.itemList = list;
			list.flyIntoMouth = true;
			AddScrollView(list);
			list.DeselectButton = Scenes.Child(list.gameObject, "Deselect");
			list.gameItemButtonPrefab = Prefabs.Plain("FoodButton", FoodButton);
			// The list's arrows, and the close button back to the pet.
			Button(list.gameObject, "LeftButton", -560f, 0f, list, "MoveLeft");
			Button(list.gameObject, "RightButton", 560f, 0f, list, "MoveRight");
			// Placed once its children are made (a child made later would keep its place on the screen, not in the tray).
			list.transform.localPosition = new Vector3(0f, -250f, 0f);
			ScreenButton(go, "FeedingCloseButton", 560f, 300f, ScreenType.CharacterScreen);
			// The drop surface over the pet's mouth (the feeding code sees the mouth node in the screen's middle), above the tray.
			UIPanel mouthPanel = Add<UIPanel>(go, "MouthPanel");
			mouthPanel.depth = 10;
			UIWidget mouth = Add<UIWidget>(mouthPanel.gameObject, "Mouth");
			mouth.width = 320;
			mouth.height = 240;
			mouth.gameObject.AddComponent<BoxCollider>();
			mouth.gameObject.AddComponent<MouthDropSurface>();
			return go;
		}

		// A list's scroll view, showing its items within 480 of its middle, clear of the controls beside it.
		static void AddScrollView(ItemList list)
		{
			list.scrollViewPanel = Add<UIPanel>(list.gameObject, "ScrollView");
			list.scrollViewPanel.clipping = UIDrawCall.Clipping.SoftClip;
			list.scrollViewPanel.baseClipRegion = new Vector4(0f, 0f, 960f, 200f);
			list.scrollViewPanel.gameObject.AddComponent<UIScrollView>();
			Add<UIGrid>(list.scrollViewPanel.gameObject, "Grid").gameObject.AddComponent<UICenterOnChild>();
		}

		static void FoodButton(GameObject go)
		{
			GameItemButton button = ItemButton(TouchedItem(go));
			go.AddComponent<GameItemDragDrop>().cloneOnDrag = true;
			Add<UISprite>(button.iconSprite.gameObject, "ItemSprite");
			button.signPosting.AddComponent<UISprite>();
			button.signPosting.AddComponent<TweenScale>();
		}

		// A list's item that a finger touches: a sprite the size of the list's cell less a margin, with its collider.
		static GameObject TouchedItem(GameObject go)
		{
			UISprite sprite = go.AddComponent<UISprite>();
			sprite.width = sprite.height = 160;
			go.AddComponent<BoxCollider>();
			return go;
		}

		// A list's item button: icon, count and "new" marker.
		static GameItemButton ItemButton(GameObject go)
		{
			GameItemButton button = go.AddComponent<GameItemButton>();
			button.iconSprite = Add<SpriteOrTextureController>(go, "Icon");
			Add<UITexture>(button.iconSprite.gameObject, "ItemTexture");
			button.NumItemsBackground = Add<UISprite>(go, "Count");
			button.usesRemainingLabel = Add<UILabel>(button.NumItemsBackground.gameObject, "Label");
			button.signPosting = Scenes.Child(go, "SignPost");
			return button;
		}

		// ---- shop ----

		public static GameObject StoreScreen()
		{
			StoreScreen store = Screen<StoreScreen>(ScreenType.StoreScreen);
			GameObject go = store.gameObject;
			// The shop plays its own music, not the background's.
			store.useBackgroundAmbientTrack = false;
			store.BackgroundMusic = Scenes.Clip("Music/Shop");
			store.mainMenu = Scenes.Child(go, "MainMenu");
			store.mainMenuScrollView = Add<UIScrollView>(store.mainMenu, "Scroll");
			// The main menu: one button a vendor, opening its list, and the restore-purchases button.
			float x = -500f;
			foreach (VendorType type in System.Enum.GetValues(typeof(VendorType)))
			{
				if (type != VendorType.NotSet)
				{
					GameObject b = Control(store.mainMenuScrollView.gameObject, type + "Button", x, 0f);
					x += 200f;
					VendorButton vendor = b.AddComponent<VendorButton>();
					vendor.vendorType = type;
					vendor.TutorialHand = Add<UISprite>(b, "Hand");
					vendor.TutorialFadeOut = Add<UISprite>(b, "Fade");
					vendor.signPost = Scenes.Child(b, "SignPost");
					b.AddComponent<UIButton>().onClick.Add(new EventDelegate(vendor, "OnGotoVendorMenu"));
				}
			}
			Button(store.mainMenu, "RestoreButton", 0f, -250f, store, "RestoreTransactions");
			store.CloseButton = ScreenButton(go, "StoreCloseButton", 560f, 300f, ScreenType.CharacterScreen).GetComponent<UISprite>();
			store.TutorialFadeOut = Scenes.Child(go, "Fade");
			store.purchaseConfirmAlphaTween = Add<TweenAlpha>(go, "Confirm");
			store.purchaseConfirmLabel = Add<UILabel>(store.purchaseConfirmAlphaTween.gameObject, "Label");
			store.purchaseConfirmSprite = Add<UISprite>(store.purchaseConfirmAlphaTween.gameObject, "Icon");

			VendorMenu menu = Add<VendorMenu>(go, "VendorMenu");
			store.vendorMenu = menu;
			menu.ShopNameLabel = Add<UILabel>(menu.gameObject, "Name");
			// Leaving a vendor's list: back to the main menu, or to the screen that opened the list.
			Button(menu.gameObject, "VendorBackButton", -560f, 300f, store, "SetMainMenu");
			menu.titleImage = Add<UITexture>(menu.gameObject, "Title");
			// The items in a column below the title, one a row, clipped to the view under the title; the table hangs the
			// rows from the view's top left corner, and each row stretches to the view's width.
			menu.scrollView = Add<UIScrollView>(menu.gameObject, "Scroll");
			menu.scrollView.movement = UIScrollView.Movement.Vertical;
			menu.scrollPanel = menu.scrollView.gameObject.AddComponent<UIPanel>();
			menu.scrollPanel.clipping = UIDrawCall.Clipping.SoftClip;
			menu.scrollPanel.baseClipRegion = new Vector4(0f, -60f, 1280f, 600f);
			menu.table = Add<UITable>(menu.scrollView.gameObject, "Table");
			menu.table.columns = 1;
			menu.table.transform.localPosition = new Vector3(-640f, 240f, 0f);
			UIWidget width = Add<UIWidget>(menu.gameObject, "Width");
			width.width = 1280;
			width.height = 720;
			menu.screenWidthWidget = width.gameObject;
			menu.TutorialFadeOut = Add<UISprite>(menu.gameObject, "Fade");
			menu.vendorItemDrops = Scenes.Child(menu.gameObject, "Drops");
			menu.vendorItemDropPrefab = Prefabs.Plain("VendorItemDrop", typeof(UISprite), typeof(VendorItemDrop));
			menu.itemButtonPrefab = Prefabs.Plain("VendorItemButton", VendorItemButton);
			return go;
		}

		// A row of the vendor's list, 85 high from its top edge (the wish shop's seven rows fill the view under the title);
		// its icon, name and description along its middle, and the price with the Buy button at its right.
		static void VendorItemButton(GameObject go)
		{
			UISprite row = go.AddComponent<UISprite>();
			row.pivot = UIWidget.Pivot.Top;
			row.width = 1280;
			row.height = 85;
			VendorItemButton b = go.AddComponent<VendorItemButton>();
			GameObject middle = Scenes.Child(go, "Middle");
			b.itemIcon = Add<UISprite>(middle, "Icon");
			b.itemIcon.transform.localPosition = new Vector3(-540f, 0f, 0f);
			b.itemName = Add<UILabel>(middle, "Name");
			b.itemDescription = Add<UILabel>(middle, "Description");
			b.shopBackSprite = Add<UISprite>(middle, "Back");
			b.TutorialFadeOut = Scenes.Child(middle, "Fade");
			b.signPost = Scenes.Child(middle, "SignPost");
			PriceWidget p = Add<PriceWidget>(middle, "Price");
			b.priceWidget = p;
			GameObject pg = p.gameObject;
			p.costWidget = Scenes.Child(pg, "Cost");
			p.inAppPurchaseWidget = Scenes.Child(pg, "IAP");
			p.lockedWidget = Scenes.Child(pg, "Locked");
			p.freeWidget = Scenes.Child(pg, "Free");
			p.purchasedWidget = Scenes.Child(pg, "Purchased");
			p.buyButton = Button(pg, "Buy", 0f, 0f, b, "OnPurchase").gameObject;
			p.comingSoon = Scenes.Child(pg, "ComingSoon");
			p.freeGems = Scenes.Child(pg, "FreeGems");
			p.freeGold = Scenes.Child(pg, "FreeGold");
			p.purchaseCooldown = Scenes.Child(pg, "Cooldown");
			// A like item hides the buy button: its Facebook button buys it.
			p.facebookButton = Button(pg, "Facebook", 0f, 0f, b, "OnPurchase").gameObject;
			p.costLabel = Add<UILabel>(p.costWidget, "CostLabel");
			p.inAppPurchaseCostLabel = Add<UILabel>(p.inAppPurchaseWidget, "IAPLabel");
			p.iapNoInternetConnection = Scenes.Child(p.inAppPurchaseWidget, "NoInternet");
			p.lockedLevelLabel = Add<UILabel>(p.lockedWidget, "Level");
			p.gemIcon = Add<UISprite>(pg, "Gem");
			p.goldIcon = Add<UISprite>(pg, "Gold");
			p.handIcon = Add<UISprite>(pg, "Hand");
			foreach (GameObject button in new[] { p.buyButton, p.facebookButton })
			{
				button.GetComponent<UISprite>().width = 160;
				button.GetComponent<UISprite>().height = 70;
			}
			// Moved once built, so that their children move with them.
			pg.transform.localPosition = new Vector3(450f, 0f, 0f);
			middle.transform.localPosition = new Vector3(0f, -42.5f, 0f);
		}

		// ---- story book and colouring (both finish their set-up after their fade in) ----

		public static GameObject BookScreen()
		{
			BookScreen s = Screen<BookScreen>(ScreenType.BookScreen);
			GameObject go = s.gameObject;
			s.fadeSceenTransition = true;
			s.pageLabelRoot = Scenes.Child(go, "PageLabel");
			Add<UILabel>(s.pageLabelRoot, "Label");
			s.TopPanel = Add<UIPanel>(go, "Top");
			s.CurrentPanel = Add<UIPanel>(go, "Current");
			s.BottomPanel = Add<UIPanel>(go, "Bottom");
			s.pageContainer = Add<UIWidget>(go, "Container");
			// The controls: the page corners, the page slider along the bottom, the paint icon and the exit.
			s.previousPageTurn = Corner(go, "PrevTurn", -560f, -260f);
			s.nextPageTurn = Corner(go, "NextTurn", 560f, -260f);
			s.nextPageTurn.forwardDirection = true;
			GameObject slider = Control(go, "Slider", 0f, -320f);
			slider.GetComponent<UISprite>().width = 400;
			s.pageSlider = slider.AddComponent<UISlider>();
			// The page is set from the slider's value when the finger lifts.
			EventDelegate onRelease = new EventDelegate(s, "SetSliderValue");
			onRelease.parameters[0] = new EventDelegate.Parameter(s.pageSlider, "value");
			slider.AddComponent<UIEventTrigger>().onRelease.Add(onRelease);
			s.paintIconTween = Tween<TweenScale>(go, "PaintIcon");
			s.paintIconTween.transform.localPosition = new Vector3(560f, 260f, 0f);
			Button(s.paintIconTween.gameObject, "PaintButton", 0f, 0f, s, "OnClickColouring");
			Button(go, "BookExitButton", -560f, 260f, s, "OnClickExit");
			s.cover = Scenes.Child(go, "Cover");
			s.PagePrefab = Prefabs.Plain("BookPage", p =>
			{
				BookPage page = p.AddComponent<BookPage>();
				page.backgroundWidget = p.AddComponent<UIWidget>();
				page.imageCaptionLabel = Add<UILabel>(p, "Caption");
				page.fullPageTextLabel = Add<UILabel>(p, "FullText");
				page.tilesHolder = Scenes.Child(p, "Tiles");
				page.pageTexture = Add<UITexture>(p, "Paper");
				for (int i = 0; i < page.journalItems.Length; i++)
				{
					page.journalItems[i] = Add<JournalItem>(page.tilesHolder, "Slot" + i);
					page.journalItems[i].itemSprite = page.journalItems[i].gameObject.AddComponent<UISprite>();
					page.journalItems[i].lockedObject = Scenes.Child(page.journalItems[i].gameObject, "Lock");
				}
			}).GetComponent<BookPage>();
			return go;
		}

		// A page corner that turns the page on a tap, or follows a drag, from its press to its release.
		static PageTurn Corner(GameObject parent, string name, float x, float y)
		{
			GameObject corner = Control(parent, name, x, y);
			PageTurn turn = corner.AddComponent<PageTurn>();
			turn.pageTurnTex = Add<UITexture>(corner, "Tex");
			UIEventTrigger trigger = corner.AddComponent<UIEventTrigger>();
			trigger.onPress.Add(new EventDelegate(turn, "MouseDown"));
			trigger.onRelease.Add(new EventDelegate(turn, "MouseUp"));
			return turn;
		}

		public static GameObject ColouringScreen()
		{
			ColouringScreen s = Screen<ColouringScreen>(ScreenType.ColouringScreen);
			GameObject go = s.gameObject;
			s.fadeSceenTransition = true;
			s.coloursList = SlidingList(go, "Palette");
			s.stampsList = SlidingList(go, "Stamps");
			s.pencilBrush = ScriptableObject.CreateInstance<Brush>();
			s.inkBrush = ScriptableObject.CreateInstance<Brush>();
			s.fillBrush = ScriptableObject.CreateInstance<Brush>();
			s.stickerBrush = ScriptableObject.CreateInstance<Brush>();
			s.brushColour = Add<UISprite>(go, "BrushColour");
			s.mainCanvasRoot = CanvasRoot(go, "MainCanvas");
			s.stickerCanvasRoot = CanvasRoot(go, "StickerCanvas");
			// The tool buttons down the right edge, and the way back to the book.
			s.brushButton = Button(go, "BrushButton", 560f, 240f, s, "TogglePaintFill");
			Button(go, "StampButton", 560f, 120f, s, "SetStickerMode");
			Button(go, "UndoButton", 560f, 0f, s, "Undo");
			Button(go, "ClearButton", 560f, -120f, s, "ClearCanvas");
			Button(go, "SaveButton", 560f, -240f, s, "SavePictureToGallery");
			ScreenButton(go, "ColouringBackButton", -560f, 260f, ScreenType.BookScreen);
			return go;
		}

		// A list in a panel that slides in and out (the screen finds that tween above the list): played forward, it
		// rises from below the screen to the bottom edge, left of the tools.
		static ItemList SlidingList(GameObject parent, string name)
		{
			TweenPosition slide = Tween<TweenPosition>(parent, name);
			slide.from = new Vector3(0f, -500f, 0f);
			slide.to = new Vector3(0f, -260f, 0f);
			ItemList list = Add<ItemList>(slide.gameObject, "List");
			AddScrollView(list);
			list.gameItemButtonPrefab = Prefabs.Plain(name + "Button", b => ItemButton(TouchedItem(b)));
			return list;
		}

		static GameObject CanvasRoot(GameObject parent, string name)
		{
			GameObject root = Scenes.Child(parent, name);
			Add<CanvasController>(root, "Canvas");
			Add<LineConfig>(root, "Line");
			return root;
		}

		// ---- backgrounds, level map, level up, daily chest ----

		public static GameObject CustomizationScreen()
		{
			CustomizationScreen s = Screen<CustomizationScreen>(ScreenType.CustomizationScreen, true);
			GameObject go = s.gameObject;
			// The arrows that browse the backgrounds, the buy button, the mark that makes the shown one active, the exit.
			Button(go, "PrevBackgroundButton", -560f, 0f, s, "OnPrevBackground");
			Button(go, "NextBackgroundButton", 560f, 0f, s, "OnNextBackground");
			Button(go, "BackgroundsExitButton", -560f, 260f, s, "OnExit");
			s.lockedWidget = Scenes.Child(go, "Locked");
			s.purchaseWidget = Scenes.Child(go, "Purchase");
			Button(s.purchaseWidget, "BuyBackgroundButton", 0f, -260f, s, "OnPurchasePreviewBackground");
			s.itemDesc = Add<UILabel>(go, "Desc");
			s.itemCost = Add<UILabel>(go, "Cost");
			s.unlockLevelLabel = Add<UILabel>(go, "Level");
			s.backgroundSelection = Button(go, "SelectBackgroundButton", 200f, -260f, s, "OnSetCurrentBackgroundActive").gameObject;
			s.backgroundSelectionGlowTween = Tween<TweenScale>(s.backgroundSelection, "Glow");
			s.backgroundSelectionCheckTween = Tween<TweenScale>(s.backgroundSelection, "Check");
			s.Fade = Add<UITexture>(go, "Fade").gameObject;
			EarlyPurchaseBackground early = Add<EarlyPurchaseBackground>(go, "EarlyPurchase");
			early.gameObject.AddComponent<TweenAlpha>().enabled = false;
			early.levelLabel = Add<UILabel>(early.gameObject, "Level");
			early.priceLabelGold = Add<UILabel>(early.gameObject, "Gold");
			early.priceLabelGems = Add<UILabel>(early.gameObject, "Gems");
			early.buyButtonGold = Button(early.gameObject, "BuyEarlyGoldButton", -120f, -100f, early, "PurchaseGold").gameObject;
			early.buyButtonGems = Button(early.gameObject, "BuyEarlyGemsButton", 120f, -100f, early, "PurchaseGems").gameObject;
			Button(early.gameObject, "CloseEarlyButton", 240f, 160f, early, "HidePopUp");
			s.earlyPurchasePopUp = early;
			return go;
		}

		public static GameObject LevelMapScreen()
		{
			LevelMapScreen s = Screen<LevelMapScreen>(ScreenType.LevelMapScreen);
			s._HasAdvertising = true; // the WorldMapScreen banner row
			GameObject go = s.gameObject;
			s.mapBack = Add<UITexture>(go, "MapBack");
			s.mapBack.width = 1541;
			s.mapBack.height = 1300;
			s.scrollViewPanel = Add<UIPanel>(go, "ScrollView");
			s.scrollViewPanel.gameObject.AddComponent<UIScrollView>();
			GameObject path = Scenes.Child(s.scrollViewPanel.gameObject, "Path");
			path.AddComponent<LineRenderer>();
			s.bezierRenderer = path.AddComponent<BezierRenderer>();
			s.characterPin = Scenes.Child(path, "Pin");
			s.characterPinSprite = Add<UISprite>(s.characterPin, "PinSprite");
			// The settings button (shown in debug builds) and the exit, in the top corners.
			s.settingsButton = ScreenButton(go, "MapSettingsButton", 560f, 260f, ScreenType.SettingsScreen);
			ScreenButton(go, "MapExitButton", -560f, 260f, ScreenType.CharacterScreen);
			s.interactionBlockCollider = Scenes.Child(go, "Blocker");
			s.levelMapIconPrefab = Prefabs.Plain("LevelMapIcon", i =>
			{
				LevelMapIcon icon = i.AddComponent<LevelMapIcon>();
				icon.levelLabel = Add<UILabel>(i, "Level");
				icon.majorUnlockSprite = Add<UISprite>(i, "Major");
				icon.minorUnlockSprite = Add<UISprite>(i, "Minor");
				icon.reachedObject = Scenes.Child(i, "Reached");
			});
			return go;
		}

		public static GameObject LevelUpScreen()
		{
			LevelUpScreen s = Screen<LevelUpScreen>(ScreenType.LevelUpScreen);
			GameObject go = s.gameObject;
			s.LevelLabel = Add<UILabel>(go, "Level");
			s.ItemIcon = Add<UISprite>(go, "ItemIcon");
			s.ItemLabel = Add<UILabel>(go, "ItemLabel");
			s.WonBlock = Scenes.Child(go, "Won");
			s.UnlockBlock = Scenes.Child(go, "Unlock");
			s.RewardGrid = Add<UIGrid>(go, "Grid");
			s.RewardCountLabel = Add<UILabel>(s.RewardGrid.gameObject, "RewardCount");
			s.GemsLabel = Add<UILabel>(go, "Gems");
			s.RewardItem = Add<UISprite>(go, "RewardItem");
			s.ItemCell = Add<UIWidget>(s.RewardGrid.gameObject, "ItemCell");
			s.GemsCell = Add<UIWidget>(s.RewardGrid.gameObject, "GemsCell");
			// A tap anywhere on the screen moves on (the screen's OnClick).
			s.ScreenWidget = go.GetComponent<UIWidget>();
			s.ScreenWidget.width = 1280;
			s.ScreenWidget.height = 720;
			go.AddComponent<BoxCollider>();
			return go;
		}

		public static GameObject DailyPrizeScreen()
		{
			DailyPrizeScreen s = Screen<DailyPrizeScreen>(ScreenType.DailyRewardScreen);
			GameObject go = s.gameObject;
			s.screenCamera = Add<Camera>(go, "Camera");
			Scenes.Child(s.screenCamera.gameObject, "Light");
			s.chestPos = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				s.chestPos[i] = Scenes.Child(go, "ChestPos" + i);
				s.chestPos[i].transform.localPosition = new Vector3(-450f + 300f * i, 0f, 0f);
			}
			ScreenButton(go, "CloseButton", 560f, 300f, ScreenType.CharacterScreen);
			s.TimeLabel = Add<UILabel>(go, "Time");
			s.TimeLeftLabel = Add<UILabel>(go, "TimeLeft");
			s.pickRewardTextAlphaTween = Tween<TweenAlpha>(go, "Pick");
			s.nextGiftTimerTween = Tween<TweenPosition>(go, "NextGift");
			s.prizeItemPrefab = Prefabs.Plain("DailyPrizeItem", c =>
			{
				// The chest takes a tap (its OnTap).
				c.AddComponent<UISprite>();
				c.AddComponent<BoxCollider>();
				DailyPrizeItem p = c.AddComponent<DailyPrizeItem>();
				c.AddComponent<UIButton>().onClick.Add(new EventDelegate(p, "OnTap"));
				p.faceCamera = Add<FaceCamera>(c, "Face");
				p.tweenChestRotation = Tween<TweenRotation>(c, "Rot");
				p.chestCenter = Scenes.Child(c, "Centre");
				p.radial = Scenes.Child(c, "Radial");
				p.chestAnimator = Add<Animator>(c, "Chest");
				p.tweenChestPos = Scenes.Child(c, "ChestPos").transform;
				p.chestBodyRenderer = Add<MeshRenderer>(c, "Body");
				p.chestLidRenderer = Add<MeshRenderer>(c, "Lid");
				p.chestBodyRenderer.sharedMaterial = new Material((Shader)null);
				p.chestLidRenderer.sharedMaterial = p.chestBodyRenderer.sharedMaterial;
				p.confetti = Add<ParticleSystem>(c, "Confetti");
				p.questionMarkAlphaTween = Tween<TweenAlpha>(c, "Question");
				p.revealItemNotWon = Tween<TweenAlpha>(c, "Reveal");
				p.revealItemNotWon.gameObject.AddComponent<UISprite>();
				p.layerObject = c;
				p.tweenItemUpDown = Tween<TweenPosition>(c, "UpDown");
				p.tweenItemScale = Tween<TweenScale>(c, "Scale");
				p.wonItemSprite = Add<UISprite>(c, "Won");
				p.numItemTweenAlpha = Tween<TweenAlpha>(c, "NumAlpha");
				p.numItemText = Add<UILabel>(c, "Num");
			});
			return go;
		}

		// A "new" marker on a button: a sprite that shows and bounces (with the sign-post manager's tween) while its sign is up.
		static T SignPost<T>(GameObject button, SignPostManager.SignPostType type, SignPostTweenType tween) where T : SignPostToggleBase
		{
			T sign = Add<T>(button, "SignPost");
			sign.gameObject.AddComponent<UISprite>();
			sign.gameObject.AddComponent<TweenScale>().enabled = false;
			sign.type = type;
			sign.tweenType = tween;
			sign.hideSprite = sign.tweenScale = sign.getTweenFromManager = true;
			return sign;
		}

		// Settings: the way to the debug screen (which opens only in debug builds), to the daily chests (data 5: through
		// settings) and back.
		public static GameObject SettingsScreen()
		{
			GameObject go = Screen<SettingsScreen>(ScreenType.SettingsScreen).gameObject;
			ScreenButton(go, "DebugButton", -200f, 0f, ScreenType.DebugScreen);
			ScreenButton(go, "DailyButton", 0f, 0f, ScreenType.DailyRewardScreen, 5);
			ScreenButton(go, "CloseButton", 560f, 300f, ScreenType.CharacterScreen);
			return go;
		}

		// The cheats, one button each (named after its handler) in rows, the log checkboxes in a column beside them, and the
		// way back.
		public static GameObject DebugScreen()
		{
			DebugScreen s = Screen<DebugScreen>(ScreenType.DebugScreen);
			string[] cheats = ("ToggleHideCharacter LoadDonkey LoadShrek OnDeletePlayerPrefs OnInviteFriendsToPlay OnPublishStorey OnLikePage "
				+ "OnLoginFacebook OnLogoutFacebook OnRateThisApp OnRestoreEnergyFoodInteract OnResetEnergyFoodInteract AddGoldAndGems SetMaxLevel "
				+ "AddOneLevels AddTenLevels SaveGameLocal SaveGameCloud LoadGame ToggleSaving UnlockDonkey ToggleCameraRenderPath "
				+ "ToggleRefAtlasQualtiy ResetInAppPurchases EnableDebugInfo ClearDownloadCache OnRestoreCustom ShowLevelUpScreen StartTutorial "
				+ "ShowStaticInterstitial ShowRewardVideo ShowFyberTestSuite ResetCharacterGameTutorials LoadPuss UnlockPuss RemoveAllGoldAndGems "
				+ "GiveOnions NextDailyReward AddFionaFavorItem AddLargeOnion GiveOneOfEachFood RemoveAllFood GiveAllJournalItems").Split(' ');
			for (int i = 0; i < cheats.Length; i++)
			{
				Button(s.gameObject, cheats[i], -580f + 115f * (i % 8), 280f - 110f * (i / 8), s, cheats[i]);
			}
			ScreenButton(s.gameObject, "CloseButton", 590f, 310f, ScreenType.CharacterScreen);
			s.versionLabel = Add<UILabel>(s.gameObject, "Version");
			s.debugButtons = Scenes.Child(s.gameObject, "Buttons");
			s.debugButtons.transform.localPosition = new Vector3(450f, 315f, 0f);
			UIGrid column = s.debugButtons.AddComponent<UIGrid>();
			column.maxPerLine = 1;
			column.cellHeight = 45f;
			s.debugCheckBoxPrefab = Prefabs.Plain("DebugCheckBox", c =>
			{
				c.AddComponent<UISprite>().height = 40;
				c.AddComponent<BoxCollider>();
				UIToggle toggle = c.AddComponent<UIToggle>();
				Add<UILabel>(c, "Label");
				toggle.onChange.Add(new EventDelegate(c.AddComponent<DebugLogToggle>().OnToggle));
			});
			return s.gameObject;
		}
	}
}
