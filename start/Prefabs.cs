using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameStart
{
	// The prefabs that the host would hold: those the start-up loads from Resources (the loading screen, the
	// screens of ScreenManager.screenPrefabPaths, the backgrounds) and those the scenes' inspector fields name.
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
			EngineHost.RegisterPrefab("Screens/LoadingScreen", LoadingScreen);
			EngineHost.RegisterPrefab("Screens/CharacterScreen", CharacterScreen);
			EngineHost.RegisterPrefab("Screens/StoreScreen", StoreScreen);
			EngineHost.RegisterPrefab("Screens/BookScreen", () => Screen<BookScreen>(ScreenType.BookScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/LevelUpScreen", () => Screen<LevelUpScreen>(ScreenType.LevelUpScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/CharacterMiniGameScreen", () => Screen<CharacterMiniGameScreen>(ScreenType.CharacterMiniGameScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/ResultScreen", () => Screen<ResultScreen>(ScreenType.ResultScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/LevelMapScreen", () => Screen<LevelMapScreen>(ScreenType.LevelMapScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/CoverScreen", () => Screen<CoverScreen>(ScreenType.CoverScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/DailyPrizeScreen", () => Screen<DailyPrizeScreen>(ScreenType.DailyRewardScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/SettingsScreen", () => Screen<SettingsScreen>(ScreenType.SettingsScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/CustomizationScreen", () => Screen<CustomizationScreen>(ScreenType.CustomizationScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/CharacterSelectScreen", () => Screen<CharacterSelectScreen>(ScreenType.CharacterSelectScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/GameSelectScreen", () => Screen<GameSelectScreen>(ScreenType.GameSelectScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/FeedingScreen", () => Screen<FeedingScreen>(ScreenType.FeedingScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/ColouringScreen", () => Screen<ColouringScreen>(ScreenType.ColouringScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/DebugScreen", () => Screen<DebugScreen>(ScreenType.DebugScreen).gameObject);
			EngineHost.RegisterPrefab("Screens/DebugCharacterAnimScreen", () => Screen<DebugCharacterAnimScreen>(ScreenType.DebugCharacterAnimScreen).gameObject);
			foreach (Backgrounds b in Enum.GetValues(typeof(Backgrounds)))
			{
				if (b != Backgrounds.Any && b != Backgrounds.Dorm)
				{
					string name = b.ToString();
					EngineHost.RegisterPrefab("Backgrounds/" + name, () => Background(name));
				}
			}
		}

		// ---- screens ----

		// A screen prefab: the screen's component (with the UIWidget it requires) and its type, stored inactive.
		public static T Screen<T>(ScreenType type) where T : ScreenBase
		{
			GameObject go = new GameObject(typeof(T).Name);
			T screen = go.AddComponent<T>();
			screen._ScreenType = type;
			screen.screenTransitionTweens = new List<ScreenBase.NamedTween>();
			go.SetActive(false);
			return screen;
		}

		public static GameObject LoadingScreen()
		{
			LoadingScreen screen = Screen<LoadingScreen>(ScreenType.LoadingScreen);
			GameObject go = screen.gameObject;
			screen.TipLabel = Scenes.Child(go, "TipLabel").AddComponent<UILabel>();
			screen.debugLoadText = Scenes.Child(go, "DebugLoadText").AddComponent<UILabel>();
			for (int i = 0; i < screen.loadingCarrotArray.Length; i++)
			{
				screen.loadingCarrotArray[i] = Scenes.Child(go, "Carrot" + i);
			}
			screen.preLoadFonts = Scenes.Child(go, "PreLoadFonts");
			screen.preLoadFonts.SetActive(false);
			Scenes.Child(go, "PreLoadTextures").AddComponent<PreLoadTextures>();
			return go;
		}

		public static GameObject CharacterScreen()
		{
			CharacterScreen screen = Screen<CharacterScreen>(ScreenType.CharacterScreen);
			GameObject go = screen.gameObject;
			screen._HasCharacter = true;
			screen._HasBackground = true;
			screen.miniGameButton = Scenes.Child(go, "MiniGameButton");
			screen.miniGameButton.AddComponent<UISprite>();
			screen.journalButton = Scenes.Child(go, "JournalButton");
			screen.foodButton = Scenes.Child(go, "FoodButton");
			AwardManager awards = Scenes.Child(go, "AwardManager").AddComponent<AwardManager>();
			awards.awardRoot = Scenes.Child(awards.gameObject, "AwardRoot");
			awards.fullscreenButton = Scenes.Child(awards.gameObject, "FullscreenButton");
			return go;
		}

		public static GameObject StoreScreen()
		{
			StoreScreen screen = Screen<StoreScreen>(ScreenType.StoreScreen);
			GameObject go = screen.gameObject;
			VendorMenu menu = Scenes.Child(go, "VendorMenu").AddComponent<VendorMenu>();
			menu.table = Scenes.Child(menu.gameObject, "Table").AddComponent<UITable>();
			menu.itemButtonPrefab = Plain("VendorItemButton", typeof(UISprite), typeof(VendorItemButton));
			screen.vendorMenu = menu;
			return go;
		}

		// ---- GameModule's prefabs ----

		// The catalogue entries that start-up and the defaults name: the start food (Player.InitDefault), a few
		// foods, the characters' unlock items, a mini-game item and the first background.
		public static GameObject ItemDatabase()
		{
			return Plain("GameItemDatabase", db =>
			{
				List<BaseItem> items = db.AddComponent<GameItemDatabase>().items;
				items.Add(Food(Carrot, "ITEM_CARROT", 10, 20));
				items.Add(Food(Lettuce, "ITEM_LETTUCE", 15, 30));
				items.Add(Food(Radish, "ITEM_RADISH", 20, 40));
				items.Add(Unlock(UnlockBenjamin, "ITEM_UNLOCK_BENJAMIN", "Character.Donkey", 4));
				items.Add(Unlock(UnlockLily, "ITEM_UNLOCK_LILY", "Character.Puss", 6));

				BaseItem game = Item(MusicBox, BaseItem.ItemType.MiniGameObjects, "ITEM_MUSICBOX");
				game.actions.Add(Actions.EnterMiniGame_MusicBox);
				game.usableCharacters.Add(CharacterType.Peter);
				game.numUses = 0;
				game.unlockLevel = 1;
				items.Add(game);

				BaseItem background = Item(PetersHouseExterior, BaseItem.ItemType.Background, "ITEM_BG_PETERSHOUSEEXTERIOR");
				background.onUseCustom1 = (int)Backgrounds.PetersHouseExterior;
				background.unlockLevel = 1;
				items.Add(background);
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

		static BaseItem Food(int id, string nameKey, int cost, int rewardFood)
		{
			BaseItem item = Item(id, BaseItem.ItemType.Food, nameKey);
			item.purchaseCost = cost;
			item.purchaseCurrency = CurrencyTypes.Gold;
			item.rewardFood = rewardFood;
			item.numUses = 1;
			item.unlockLevel = 1;
			item.usableCharacters.Add(CharacterType.AnyCharacter);
			item.actions.Add(Actions.Food_Normal);
			return item;
		}

		static BaseItem Unlock(int id, string nameKey, string feature, int level)
		{
			BaseItem item = Item(id, BaseItem.ItemType.UnlocksFeature, nameKey);
			item.unlockFeature = feature;
			item.unlockLevel = level;
			item.purchaseEarlyCost = 50;
			item.purchaseEarlyCurrencyType = CurrencyTypes.Gems;
			return item;
		}

		public static GameObject Vendors()
		{
			return Plain("Vendors", typeof(Vendors));
		}

		public static GameObject IAPFeedback()
		{
			return Plain("InAppPurchaseFeedback", go =>
			{
				InAppPurchaseFeedback feedback = go.AddComponent<InAppPurchaseFeedback>();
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

		// ---- backgrounds ----

		public static GameObject Background(string name)
		{
			GameObject go = new GameObject(name);
			Background background = go.AddComponent<Background>();
			background.modelRootTransform = Scenes.Child(go, "ModelRoot").transform;
			background.ambientTrack = Scenes.Clip("Music/" + name);
			go.AddComponent<LightController>();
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
