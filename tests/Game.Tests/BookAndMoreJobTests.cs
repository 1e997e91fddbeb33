using System;
using System.Linq;
using System.Collections.Generic;
using GameStart;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Jobs J35-J47: the game booted as the start does.
	public class BookAndMoreJobTests : EngineTest
	{
		// ---- J41 daily chest ----

		[Fact]
		public void J41_DailyChestScreenCountsDownAndAClaimGrantsNothing()
		{
			Assert.True(Program.Boot());
			int foods = Owned(Prefabs.Carrot) + Owned(Prefabs.Lettuce) + Owned(Prefabs.Radish);
			// A new day with nothing to claim lights the chest button's marker.
			UISprite marker = GameObject.Find("DailyChestButton").GetComponentInChildren<SignPostToggle>().GetComponent<UISprite>();
			EngineHost.RunFrame();
			Assert.True(marker.enabled);
			TapTo("DailyChestButton", ScreenType.DailyRewardScreen);
			DailyPrizeScreen screen = UnityEngine.Object.FindObjectOfType<DailyPrizeScreen>();
			EngineHost.RunFrames(40);
			Assert.Matches("^[0-9]{2}:[0-5][0-9]:[0-5][0-9]$", screen.TimeLeftLabel.text);
			Assert.NotEqual("", screen.GetComponentInChildren<DailyPrizeItem>().numItemText.text);

			foreach (DailyPrizeItem chest in screen.GetComponentsInChildren<DailyPrizeItem>())
			{
				Tap(chest.gameObject);
			}
			EngineHost.RunFrames(120);
			Assert.Equal(foods, Owned(Prefabs.Carrot) + Owned(Prefabs.Lettuce) + Owned(Prefabs.Radish));
			Assert.Equal(0, MiniGameWorld.Get<int>(DailyRewardManager.Instance, "dailyRewardIndex"));
			TapTo("CloseButton", ScreenType.CharacterScreen);
			// Settings' way in tells the screen so (data 5); its debug button does nothing in this release build.
			TapTo("SettingsButton", ScreenType.SettingsScreen);
			Tap("DebugButton");
			Assert.Equal(ScreenType.SettingsScreen, ScreenManager.Instance.CurrentScreen);
			TapTo("DailyButton", ScreenType.DailyRewardScreen);
			Assert.Equal(5, screen.setupData);
			// That way in marks the day's chest as seen: back on the pet's screen, the marker is off.
			TapTo("CloseButton", ScreenType.CharacterScreen);
			Assert.False(marker.enabled);
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J44 rate the app ----

		[Fact]
		public void J44_RatePromptShowsOnceAfterLongPlayAndOpensTheStore()
		{
			Assert.True(Program.Boot());
			// Half an hour's play, kept by the quit's save: the next launch asks for a rating.
			Scenes.SetField(Player.Instance, "currentPlayTime", 2000);
			Application.Quit();
			Assert.True(EngineHost.RunUntil(() => EngineHost.HasQuit, 60));
			Program.ResetKeepingData();
			BootToDebugScreen();
			Assert.True(Player.Instance.GetHasShownRateUsPopUp());
			Assert.True(UnityEngine.Object.FindObjectOfType<RateUsManager>().modalRateAppObj.activeSelf);

			Tap("yes");
			Assert.Equal(RateAppModal.Steps.AskRateGame, UnityEngine.Object.FindObjectOfType<RateAppModal>().step);
			Tap("yes");
			Assert.Contains(EngineHost.OpenedUrls, u => u.Contains("play.google.com"));
			// The debug screen's prompt, answered: not enjoying it asks for feedback, which opens the contact address.
			Tap("OnRateThisApp");
			Tap("no");
			Tap("yes");
			Assert.Contains("http://www.studio.example/contact-us/", EngineHost.OpenedUrls);

			// Shown once: the next launch does not show it again.
			Program.ResetKeepingData();
			Assert.True(Program.Boot());
			EngineHost.RunFrames(10);
			Assert.False(UnityEngine.Object.FindObjectOfType<RateUsManager>().modalRateAppObj.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J44_PlayTimeSavedWhileInTheBackgroundIsCountedOnce()
		{
			Assert.True(Program.Boot());
			// 1000 seconds played, then the app goes to the background (which saves) and comes back.
			Scenes.SetField(Player.Instance, "startEpochTime", GameTimeManager.GetEpochTime() - 1000);
			EngineHost.Pause(true);
			EngineHost.Pause(false);
			Assert.InRange(Player.Instance.GetCurrentPlayTime(), 1000, 1010);
		}

		// ---- J45 language, settings, debug-log toggles ----

		[Fact]
		public void J45_RussianGetsCyrillicFontsUnsupportedFallsBackToEnglish()
		{
			EngineHost.Language = SystemLanguage.Russian;
			Assert.True(Program.Boot());
			LanguageManager lm = LanguageManager.Instance;
			Assert.Equal("Russian", Localization.language);
			Assert.Same(lm.body1ReplacementCyrillic, lm.body1Ref.replacement);

			EngineHost.Reset();
			EngineHost.Language = SystemLanguage.Japanese;
			Assert.True(Program.Boot());
			lm = LanguageManager.Instance;
			Assert.Equal("English", Localization.language);
			Assert.Same(lm.header1ReplacementDefault, lm.header1Ref.replacement);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J45_SettingsBackReturnsAndTheDebugScreensLogToggleIsSaved()
		{
			BootToDebugScreen();
			UIToggle toggle = UnityEngine.Object.FindObjectOfType<DebugScreen>().debugButtons.GetComponentsInChildren<UIToggle>()[(int)WelteTix.DebugType.Metrics];
			bool want = !WelteTix.DebugLog.GetEnabled(WelteTix.DebugType.Metrics);
			Tap(toggle.gameObject);
			Assert.Equal(want, WelteTix.DebugLog.GetEnabled(WelteTix.DebugType.Metrics));
			Assert.Equal(want ? 1 : 0, PlayerPrefs.GetInt("DebugLog_Metrics", -1));
			// Both screens' close buttons go back to the pet.
			TapTo("CloseButton", ScreenType.CharacterScreen);
			TapTo("SettingsButton", ScreenType.SettingsScreen);
			TapTo("CloseButton", ScreenType.CharacterScreen);
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J35 food quests ----

		[Fact]
		public void J35_ThePetAsksForItsGamesFoodFeedingItCompletesTheQuestAndTheNextWaitsItsInterval()
		{
			Assert.True(Program.Boot());
			QuestManager quests = UnityEngine.Object.FindObjectOfType<CharacterScreen>().GetComponentInChildren<QuestManager>();
			// Peter has never done a quest: he asks at once for the food of his game (the start's music box gives carrots).
			Assert.True(EngineHost.RunUntil(() => Player.Instance.CurrentQuest != null && quests.thoughtBubbleRoot.activeSelf, 120));
			Assert.Equal(CharacterType.Peter, Player.Instance.CurrentQuest.character);
			Assert.Equal(Prefabs.Carrot, Player.Instance.CurrentQuest.foodID);

			// He owns carrots: the bubble opens the feeding tray, where taps on the carrot feed him; back, the quest is done.
			TapTo("ThoughtBubble", ScreenType.FeedingScreen);
			for (int i = 0; i < 3 && Player.Instance.CurrentQuest.count > 0; i++)
			{
				Tap(Array.Find(UnityEngine.Object.FindObjectsOfType<GameItemButton>(), b => b.gameItem.baseItem.id16 == Prefabs.Carrot).gameObject);
				EngineHost.RunFrames(30);
			}
			EngineHost.QueueKeyDown(KeyCode.Escape);
			Assert.True(EngineHost.RunUntil(() => Player.Instance.QuestsCompleted == 1, 300));
			// Its reward, one of the book's first journal items, is handed over: it waits to be stuck in.
			Assert.True(EngineHost.RunUntil(() => Player.Instance.GetPendingJournalItems().Count == 1, 300));

			// Hungry again, he waits out his cool-off (minutes, from the character table) before the next quest.
			GameModule.CurrentCharacter.AddFood(-50);
			Dictionary<int, int> done = MiniGameWorld.Get<Dictionary<int, int>>(Player.Instance, "lastQuestCompleteTimes");
			int coolOff = CharacterDataManager.Instance.GetCharacterData(CharacterType.Peter).QuestCoolOffTime * 60;
			done[(int)CharacterType.Peter] = GameTimeManager.GetEpochTime() - coolOff + 60;
			EngineHost.RunFrames(10);
			Assert.Null(Player.Instance.CurrentQuest);
			done[(int)CharacterType.Peter] = GameTimeManager.GetEpochTime() - coolOff - 1;
			Assert.True(EngineHost.RunUntil(() => Player.Instance.CurrentQuest != null, 10));
			Assert.Equal(CharacterType.Peter, Player.Instance.CurrentQuest.character);

			// Full while its bubble shows, he drops that quest; hungry again, he shows the bubble of the next.
			Assert.True(EngineHost.RunUntil(() => quests.thoughtBubbleRoot.activeSelf, 120));
			GameModule.CurrentCharacter.AddFood(100);
			Assert.True(EngineHost.RunUntil(() => Player.Instance.CurrentQuest == null && !quests.thoughtBubbleRoot.activeSelf, 10));
			GameModule.CurrentCharacter.AddFood(-50);
			Assert.True(EngineHost.RunUntil(() => Player.Instance.CurrentQuest != null && quests.thoughtBubbleRoot.activeSelf, 120));
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J40 level-up gifts ----

		[Fact]
		public void J40_LevelUpScreenShowsTheLevelsItemsAndGiftsThemOnLeaving()
		{
			// The level-up screen opens from the debug screen's button (no game code raises the level).
			BootToDebugScreen();
			Tap("AddOneLevels");
			int gems = Player.Instance.gems;
			int lettuce = Owned(Prefabs.Lettuce);
			TapTo("ShowLevelUpScreen", ScreenType.LevelUpScreen);
			LevelUpScreen screen = UnityEngine.Object.FindObjectOfType<LevelUpScreen>();
			Assert.Equal("3", screen.LevelLabel.text);
			Assert.Equal(GameItemDatabase.FindByID(Prefabs.LargeOnion).NameAlt, screen.ItemLabel.text); // unlocked at level 3
			Tap(screen.gameObject);
			Assert.Contains("x2", screen.RewardCountLabel.text);

			LeaveLevelUpScreen();
			Assert.Equal(lettuce + 2, Owned(Prefabs.Lettuce));
			Assert.Equal(gems + LevelUpRewards.gems, Player.Instance.gems);
			Assert.True(LevelUpRewards.gems > 0);
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J42 guided tutorial ----

		[Fact]
		public void J42_TutorialRunsItsCsvStepsEachWaitingForItsMessage()
		{
			BootToDebugScreen();
			List<Message> finished = Record(MessageID.OnTutorialFinished);
			Tap("UnlockDonkey");
			Tap("StartTutorial");
			// The tutorial starts from a fresh profile: the character unlocked just before is locked again.
			Assert.False(Player.Instance.IsCharacterAvailable(CharacterType.Benjamin));
			// The bundled steps: the pet's screen, the pet hungry, the feeding text, the feeding screen, then a carrot.
			ScreenManager sm = ScreenManager.Instance;
			Assert.True(EngineHost.RunUntil(() => sm.CurrentScreen == ScreenType.FeedingScreen && !sm.IsTransitioningScreen, 300));
			Assert.True(TutorialManager.Instance.IsPlayingTutorial);
			Assert.Equal("TUTORIAL_FEED_PETER", sm.GetComponentInChildren<InfoOverlay>().InfoLabel.text);

			// A tap does nothing in a tutorial: the carrot is dragged into the mouth.
			GameObject carrot = sm.FeedingScreen.itemList.GetAllGameItemButtons()[0].gameObject;
			Tap(carrot);
			EngineHost.RunFrames(10);
			Assert.Empty(finished);
			DragTo(carrot, sm.FeedingScreen.GetComponentInChildren<MouthDropSurface>().gameObject);
			Assert.True(EngineHost.RunUntil(() => finished.Count == 1, 300));
			Assert.False(TutorialManager.Instance.IsPlayingTutorial);
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J43 "new" markers ----

		[Fact]
		public void J43_NewThingsLightTheirButtonsMarkersUntilSeen()
		{
			// The level cheat of a debug build, then the level-up screen, which hands out level 3's items on leaving.
			BootToDebugScreen();
			Tap("AddOneLevels");
			TapTo("ShowLevelUpScreen", ScreenType.LevelUpScreen);
			LeaveLevelUpScreen();
			// The start's music box was never played: the game button's marker shows, bouncing as the manager's chest tween.
			SignPostToggle game = GameObject.Find("GameSelectButton").GetComponentInChildren<SignPostToggle>();
			SignPostToggle shop = GameObject.Find("StoreButton").GetComponentInChildren<SignPostToggle>();
			EngineHost.RunFrame();
			Assert.True(game.GetComponent<UISprite>().enabled && game.GetComponent<TweenScale>().enabled);
			Assert.Equal(SignPostManager.Instance.chestTween.GetComponent<TweenScale>().to, game.GetComponent<TweenScale>().to);

			// The level's new item (the large onion) lights the shop's marker, and it is saved.
			Assert.True(shop.GetComponent<UISprite>().enabled && shop.GetComponent<TweenScale>().enabled);
			Assert.Equal(1, PlayerPrefs.GetInt("SIGNPOST_MANAGER_ItemShop"));
			Assert.StartsWith(Prefabs.LargeOnion + "_", PlayerPrefs.GetString("SIGNPOST_MANAGER__ITEM"));

			// The bakery shows it as new once; back on the pet's screen the marker is gone.
			TapTo("StoreButton", ScreenType.StoreScreen);
			Tap("BakeryButton");
			VendorItemButton[] listed = UnityEngine.Object.FindObjectsOfType<VendorItemButton>();
			Assert.True(Array.Find(listed, b => b.GetGameItem().id16 == Prefabs.LargeOnion).signPost.activeSelf);
			Assert.False(Array.Find(listed, b => b.GetGameItem().id16 == Prefabs.OnionPlus).signPost.activeSelf);
			TapTo("StoreCloseButton", ScreenType.CharacterScreen);
			Assert.False(shop.GetComponent<UISprite>().enabled);
			Assert.Equal(0, PlayerPrefs.GetInt("SIGNPOST_MANAGER_ItemShop"));
			Assert.False(PlayerPrefs.HasKey("SIGNPOST_MANAGER__ITEM"));
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J46 debug screen ----

		[Fact]
		public void J46_DebugCheatsChangeCurrencyLevelCharactersAndItems()
		{
			BootToDebugScreen();
			DebugScreen debug = UnityEngine.Object.FindObjectOfType<DebugScreen>();
			Assert.Equal((int)WelteTix.DebugType.Num, debug.debugButtons.GetComponentsInChildren<DebugLogToggle>().Length);
			int gold = Player.Instance.gold, gems = Player.Instance.gems, level = Player.Instance.Level, carrots = Owned(Prefabs.Carrot);

			foreach (string cheat in new[] { "AddGoldAndGems", "AddOneLevels", "UnlockDonkey", "GiveOneOfEachFood", "GiveOnions", "AddFionaFavorItem", "AddLargeOnion" })
			{
				Tap(cheat);
			}
			Assert.Equal(gold + 1000, Player.Instance.gold);
			Assert.Equal(gems + 50, Player.Instance.gems);
			Assert.Equal(level + 1, Player.Instance.Level);
			Assert.True(Player.Instance.IsCharacterAvailable(CharacterType.Benjamin));
			Assert.Equal(carrots + 1, Owned(Prefabs.Carrot));
			Assert.Equal(new[] { 2, 2, 2 }, new[] { Prefabs.OnionPlus, Prefabs.BenjaminsFavourite, Prefabs.LargeOnion }.Select(Owned));

			// Outside a debug build the level cheat does nothing.
			Debug.StandInReleaseBuild = true;
			Tap("AddOneLevels");
			Debug.StandInReleaseBuild = false;
			Assert.Equal(level + 1, Player.Instance.Level);
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J47 analytics ----

		[Fact]
		public void J47_AScreenChangeIsLoggedAsATrackedEventWithTheCommonFields()
		{
			// Events are logged only in a debug build.
			Debug.StandInReleaseBuild = false;
			Assert.True(Program.Boot());
			WelteTix.DebugLog.SetEnabled(WelteTix.DebugType.Metrics, true);
			string log = MiniGameWorld.Logged(() => TapTo("SettingsButton", ScreenType.SettingsScreen));
			Assert.Contains("ChangeScreen=>Screen=SettingsScreen;ScreenSetupData=0;UserLevel=" + Player.Instance.Level + ";PlayTimeTotal=", log);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
