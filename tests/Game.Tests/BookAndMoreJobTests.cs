using System;
using System.Collections.Generic;
using GameStart;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Jobs J35-J47: the game booted as the start does.
	public class BookAndMoreJobTests : EngineTest
	{
		public const int Sticker = 501;
		public const int Postcard = 502;
		public const int ColouringPic = 503;

		// The story book's journal items, added to the start's catalogue.
		static IEnumerable<BaseItem> ExtraItems()
		{
			yield return Prefabs.Item(Sticker, BaseItem.ItemType.Postcard, "ITEM_STICKER");
			yield return Prefabs.Item(Postcard, BaseItem.ItemType.Print, "ITEM_POSTCARD");
			yield return Prefabs.Item(ColouringPic, BaseItem.ItemType.Colouring, "ITEM_COLOURING");
		}

		// Boots the start's game, with this file's catalogue items.
		internal static void Boot()
		{
			Assert.True(Program.Boot());
			GameModule.Instance.GameItemDatabase.items.AddRange(ExtraItems());
		}

		internal static void ShowScreen(ScreenType type, int data = 0)
		{
			ScreenManager.Instance.SetScreen(type, data);
			Assert.True(EngineHost.RunUntil(() => ScreenManager.Instance.ActiveScreen._ScreenType == type && !ScreenManager.Instance.IsTransitioningScreen, 300));
		}

		static int Owned(int id)
		{
			BaseItem item = GameItemDatabase.FindByID(id);
			return Player.Instance.HasItem(item) ? Player.Instance.gameItems.GetNumberOfItemsOwned(item) : 0;
		}

		// ---- J41 daily chest ----

		[Fact]
		public void J41_DailyChestScreenCountsDownAndAClaimGrantsNothing()
		{
			Boot();
			Scenes.SetField(DailyRewardManager.Instance, "nextRewardDue", DateTime.Now.AddHours(2));
			int foods = Owned(Prefabs.Carrot) + Owned(Prefabs.Lettuce) + Owned(Prefabs.Radish);
			ShowScreen(ScreenType.DailyRewardScreen);
			DailyPrizeScreen screen = UnityEngine.Object.FindObjectOfType<DailyPrizeScreen>();
			EngineHost.RunFrames(40);
			Assert.Matches("^0[12]:[0-5][0-9]:[0-5][0-9]$", screen.TimeLeftLabel.text);
			Assert.NotEqual("", screen.GetComponentInChildren<DailyPrizeItem>().numItemText.text);

			foreach (DailyPrizeItem chest in screen.GetComponentsInChildren<DailyPrizeItem>())
			{
				chest.gameObject.SendMessage("OnTap");
			}
			EngineHost.RunFrames(120);
			Assert.Equal(foods, Owned(Prefabs.Carrot) + Owned(Prefabs.Lettuce) + Owned(Prefabs.Radish));
			Assert.Equal(0, MiniGameWorld.Get<int>(DailyRewardManager.Instance, "dailyRewardIndex"));
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J44 rate the app ----

		[Fact]
		public void J44_RatePromptShowsOnceAfterLongPlayAndOpensTheStore()
		{
			Boot();
			RateAppModal modal = UnityEngine.Object.FindObjectOfType<RateUsManager>().modalRateAppObj.GetComponent<RateAppModal>();
			Scenes.SetField(Player.Instance, "currentPlayTime", 2000);

			MessageManager.SendToListeners(new Message(new GameObject("Save"), MessageID.OnFinishLoadSaveGame));
			MessageManager.SendToListeners(new Message(new GameObject("Loading"), MessageID.OnLoadingScreenComplete));
			EngineHost.RunFrames(2);
			Assert.True(modal.gameObject.activeSelf);
			Assert.True(Player.Instance.GetHasShownRateUsPopUp());

			modal.CustomResponse("yes");
			Assert.Equal(RateAppModal.Steps.AskRateGame, modal.step);
			modal.CustomResponse("yes");
			Assert.Contains(EngineHost.OpenedUrls, u => u.Contains("play.google.com"));
			// The scheduled prompt's other answer: not enjoying it asks for feedback, which opens the contact address.
			ScreenManager.Instance.ShowRateMe();
			RateAppModal other = ScreenManager.Instance.GetComponentInChildren<RateAppModal>();
			other.CustomResponse("no");
			other.CustomResponse("yes");
			Assert.Contains("http://www.studio.example/contact-us/", EngineHost.OpenedUrls);

			// Shown once: a later load does not show it again.
			modal.gameObject.SetActive(false);
			MessageManager.SendToListeners(new Message(new GameObject("Save2"), MessageID.OnFinishLoadSaveGame));
			EngineHost.RunFrames(2);
			Assert.False(modal.gameObject.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J45 language, settings, debug-log toggles ----

		[Fact]
		public void J45_RussianGetsCyrillicFontsUnsupportedFallsBackToEnglish()
		{
			EngineHost.Language = SystemLanguage.Russian;
			Boot();
			LanguageManager lm = LanguageManager.Instance;
			Assert.Equal("Russian", Localization.language);
			Assert.Same(lm.body1ReplacementCyrillic, lm.body1Ref.replacement);

			EngineHost.Reset();
			EngineHost.Language = SystemLanguage.Japanese;
			Boot();
			lm = LanguageManager.Instance;
			Assert.Equal("English", Localization.language);
			Assert.Same(lm.header1ReplacementDefault, lm.header1Ref.replacement);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J45_SettingsBackReturnsAndTheDebugScreensLogToggleIsSaved()
		{
			// The debug screen opens only in a debug build.
			Debug.StandInReleaseBuild = false;
			Boot();
			ShowScreen(ScreenType.SettingsScreen);
			EngineHost.QueueKeyDown(KeyCode.Escape);
			Assert.True(EngineHost.RunUntil(Program.IsCharacterScreenUp, 300));

			ShowScreen(ScreenType.DebugScreen);
			UIToggle toggle = UnityEngine.Object.FindObjectOfType<DebugScreen>().debugButtons.GetComponentsInChildren<UIToggle>()[(int)WelteTix.DebugType.Metrics];
			bool want = !WelteTix.DebugLog.GetEnabled(WelteTix.DebugType.Metrics);
			EngineHost.RunFrame();
			toggle.SendMessage("OnClick");
			Assert.Equal(want, WelteTix.DebugLog.GetEnabled(WelteTix.DebugType.Metrics));
			Assert.Equal(want ? 1 : 0, PlayerPrefs.GetInt("DebugLog_Metrics", -1));
			Assert.Empty(EngineHost.Exceptions);
		}

		// The story book's table fed as the config file manager delivers it (pages 1-3 unlocked, 4 in the next group).
		const string StoryBook = "version:1\nPage,JournalItem1,JournalItem2,JournalItem3,JournalItem4,Title,Notes,PageType,UnlockGroup\n"
			+ "1,-1,-1,-1,-1,Intro,,Intro,1\n2,501,502,-1,-1,Stickers,,Stickers,1\n3,-1,-1,-1,503,Colour,,Colouring,1\n4,-1,-1,-1,-1,Soon,,ComingSoon,2\n";

		internal static void FeedStoryBook(string table = StoryBook)
		{
			StoryBookData data = StoryBookDataManager.Instance.storyBookData;
			data.dictUnlockGroup.Clear();
			data.SendMessage("SetConfig", ConfigFile.ParseTextFile(table));
			Scenes.SetField(StoryBookDataManager.Instance, "highestPage", -1);
		}

		// ---- J35 food quests ----

		[Fact]
		public void J35_ThePetAsksForItsGamesFoodFeedingItCompletesTheQuestAndTheNextWaitsItsInterval()
		{
			Boot();
			FeedStoryBook();
			CharacterScreen screen = UnityEngine.Object.FindObjectOfType<CharacterScreen>();
			// The award display (job J15) is left off, so the award stays queued.
			screen.GetComponentInChildren<AwardManager>().gameObject.SetActive(false);
			QuestManager quests = screen.GetComponentInChildren<QuestManager>();
			// Peter has never done a quest: he asks at once for the food of his game (the start's music box gives carrots).
			Assert.True(EngineHost.RunUntil(() => Player.Instance.CurrentQuest != null && quests.thoughtBubbleRoot.activeSelf, 120));
			Assert.Equal(CharacterType.Peter, Player.Instance.CurrentQuest.character);
			Assert.Equal(Prefabs.Carrot, Player.Instance.CurrentQuest.foodID);

			Player.Instance.AddItem(Prefabs.Carrot);
			Player.Instance.gameItems.GetOwnedItem(GameItemDatabase.FindByID(Prefabs.Carrot)).UseItem();
			EngineHost.RunFrames(2);
			Assert.Equal(1, Player.Instance.QuestsCompleted);
			Assert.Single(Player.Instance.QueuedAwards, id => id == Sticker || id == Postcard || id == ColouringPic);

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
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J40 level-up gifts ----

		[Fact]
		public void J40_LevelUpScreenShowsTheLevelsItemsAndGiftsThemOnLeaving()
		{
			Boot();
			Scenes.SetField(Player.Instance, "level", 3);
			int gems = Player.Instance.gems;
			int lettuce = Owned(Prefabs.Lettuce);
			ScreenManager.Instance.SetLevelUpScreen();
			Assert.True(EngineHost.RunUntil(() => ScreenManager.Instance.ActiveScreen._ScreenType == ScreenType.LevelUpScreen && !ScreenManager.Instance.IsTransitioningScreen, 300));
			LevelUpScreen screen = UnityEngine.Object.FindObjectOfType<LevelUpScreen>();
			Assert.Equal("3", screen.LevelLabel.text);
			Assert.Contains("x2", screen.RewardCountLabel.text);

			for (int i = 0; i < 5 && !Program.IsCharacterScreenUp(); i++)
			{
				screen.gameObject.SendMessage("OnClick");
				EngineHost.RunUntil(() => !ScreenManager.Instance.IsTransitioningScreen, 300);
			}
			Assert.True(Program.IsCharacterScreenUp());
			Assert.Equal(lettuce + 2, Owned(Prefabs.Lettuce));
			Assert.Equal(gems + LevelUpRewards.gems, Player.Instance.gems);
			Assert.True(LevelUpRewards.gems > 0);
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J42 guided tutorial ----

		const string TutorialSteps = "version:1\nStepType,StringData,IntData\n"
			+ "AddItem,,26\nWaitForPlayerToCompleteAction,OnConsumeItemDoAction,26\nChangeScreen,SettingsScreen,0\n";

		[Fact]
		public void J42_TutorialRunsItsCsvStepsEachWaitingForItsMessage()
		{
			Boot();
			TutorialManager.Instance.config.SendMessage("SetConfig", ConfigFile.ParseTextFile(TutorialSteps));
			bool finished = false;
			GameObject ear = new GameObject("Ear");
			ear.AddComponent<MessageProbe>().OnMessage = () => finished = true;
			MessageManager.RegisterListener(new Listener(MessageID.OnTutorialFinished, ear, "Heard"));

			TutorialManager.Instance.StartTutorial();
			Assert.Equal(1, Owned(Prefabs.Lettuce));
			MessageManager.SendToListeners(new Message(ear, MessageID.OnConsumeItemDoAction, Prefabs.Carrot));
			EngineHost.RunFrames(30);
			Assert.True(TutorialManager.Instance.IsPlayingTutorial);
			Assert.True(Program.IsCharacterScreenUp());

			MessageManager.SendToListeners(new Message(ear, MessageID.OnConsumeItemDoAction, Prefabs.Lettuce));
			Assert.True(EngineHost.RunUntil(() => finished, 300));
			Assert.False(TutorialManager.Instance.IsPlayingTutorial);
			Assert.Equal(ScreenType.SettingsScreen, ScreenManager.Instance.CurrentScreen);
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J43 "new" markers ----

		[Fact]
		public void J43_NewItemLightsTheShopMarkerUntilSeen()
		{
			Boot();
			SignPostManager signs = SignPostManager.Instance;
			signs.SetNewUnlockedItems(new List<BaseItem> { GameItemDatabase.FindByID(Prefabs.Lettuce) });
			ShowScreen(ScreenType.SettingsScreen);
			Assert.True(SignPostManager.isEnabled(SignPostManager.SignPostType.ItemShop));
			Assert.Equal(1, PlayerPrefs.GetInt("SIGNPOST_MANAGER_ItemShop"));
			Assert.StartsWith(Prefabs.Lettuce + "_", PlayerPrefs.GetString("SIGNPOST_MANAGER__ITEM"));

			Assert.True(signs.IsItemNewUnlock(GameItemDatabase.FindByID(Prefabs.Lettuce)));
			Assert.False(signs.IsItemNewUnlock(GameItemDatabase.FindByID(Prefabs.Lettuce)));
			ShowScreen(ScreenType.CharacterScreen);
			Assert.False(SignPostManager.isEnabled(SignPostManager.SignPostType.ItemShop));
			Assert.Equal(0, PlayerPrefs.GetInt("SIGNPOST_MANAGER_ItemShop"));
			Assert.False(PlayerPrefs.HasKey("SIGNPOST_MANAGER__ITEM"));
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J46 debug screen ----

		[Fact]
		public void J46_DebugCheatsChangeCurrencyLevelCharactersAndItems()
		{
			// The debug screen opens only in a debug build.
			Debug.StandInReleaseBuild = false;
			Boot();
			ShowScreen(ScreenType.DebugScreen);
			DebugScreen debug = UnityEngine.Object.FindObjectOfType<DebugScreen>();
			Assert.Equal((int)WelteTix.DebugType.Num, debug.debugButtons.GetComponentsInChildren<DebugLogToggle>().Length);
			int gold = Player.Instance.gold, gems = Player.Instance.gems, level = Player.Instance.Level, carrots = Owned(Prefabs.Carrot);

			debug.AddGoldAndGems();
			debug.AddOneLevels();
			debug.UnlockDonkey();
			debug.GiveOneOfEachFood();
			Assert.Equal(gold + 1000, Player.Instance.gold);
			Assert.Equal(gems + 50, Player.Instance.gems);
			Assert.Equal(level + 1, Player.Instance.Level);
			Assert.True(Player.Instance.IsCharacterAvailable(CharacterType.Benjamin));
			Assert.Equal(carrots + 1, Owned(Prefabs.Carrot));

			// Outside a debug build the level cheat does nothing.
			Debug.StandInReleaseBuild = true;
			debug.AddOneLevels();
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
			Boot();
			WelteTix.DebugLog.SetEnabled(WelteTix.DebugType.Metrics, true);
			string log = MiniGameWorld.Logged(() => ShowScreen(ScreenType.SettingsScreen));
			Assert.Contains("ChangeScreen=>Screen=SettingsScreen;ScreenSetupData=0;UserLevel=" + Player.Instance.Level + ";PlayTimeTotal=", log);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// Hears a bus message sent to its object.
	public class MessageProbe : MonoBehaviour
	{
		public Action OnMessage;

		void Heard()
		{
			OnMessage();
		}
	}
}
