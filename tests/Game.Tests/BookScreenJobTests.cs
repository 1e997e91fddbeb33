using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameStart;
using PaintCraft.Controllers;
using PaintCraft.Tools;
using UnityEngine;
using Xunit;
using static GameStart.Prefabs;

namespace Game.Tests
{
	// Jobs J36-J39, J42 (book tutorial) and the scheduled tasks' rules: the game booted as the start does, with its book and items.
	public class BookScreenJobTests : EngineTest
	{
		static T Find<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		static void SetMoney(int gold, int gems)
		{
			Player.Instance.AddGold(gold - Player.Instance.gold);
			Player.Instance.AddGems(gems - Player.Instance.gems);
		}

		static bool Owns(int id)
		{
			return Player.Instance.HasItem(GameItemDatabase.FindByID(id));
		}

		static int[] SavedInts(string key)
		{
			int[] saved;
			new Serialiser(null).GetIntArray(key, out saved);
			return saved;
		}

		// ---- J36 story book ----

		static BookPage CurrentPage(BookScreen book)
		{
			return book.CurrentPanel.GetComponentInChildren<BookPage>();
		}

		// The player taps the character screen's journal button.
		static BookScreen OpenBook()
		{
			TapTo("JournalButton", ScreenType.BookScreen);
			BookScreen book = Find<BookScreen>();
			Assert.True(EngineHost.RunUntil(() => !book.IsInteractionBlocked, 60));
			return book;
		}

		// A tap on the book's page slider, x units right of its middle (the slider is 400 wide).
		static void TapSlider(float x)
		{
			Vector2 screen = UICamera.mainCamera.WorldToScreenPoint(GameObject.Find("Slider").transform.TransformPoint(new Vector3(x, 0f, 0f)));
			Finger(screen, TouchPhase.Began);
			Finger(screen, TouchPhase.Ended);
			EngineHost.RunFrame();
		}

		[Fact]
		public void J36_BookOpensOnItsPagesSticksInCollectedItemsOneByOneAndSavesThem()
		{
			Assert.True(Program.Boot());
			Player.Instance.AddItem(Sticker);
			Player.Instance.AddItem(Postcard);
			// The first opening starts on page 1, whatever is pending.
			BookScreen book = OpenBook();
			Assert.Equal(1, book.CurrentPageNum);
			Assert.True(CurrentPage(book).fullPageTextLabel.gameObject.activeSelf);

			// A tap on the page corner turns to page 2, where the two items are stuck in one at a time.
			Tap("NextTurn");
			Assert.True(EngineHost.RunUntil(() => book.CurrentPageNum == 2, 30));
			JournalItem[] slots = CurrentPage(book).journalItems;
			Assert.True(slots[0].IsLocked && slots[1].IsLocked);
			Assert.True(EngineHost.RunUntil(() => Player.Instance.JournalItems.Contains(Sticker), 30));
			Assert.False(slots[0].IsLocked);
			Assert.True(slots[1].IsLocked);
			Assert.DoesNotContain(Postcard, Player.Instance.JournalItems);
			Assert.True(EngineHost.RunUntil(() => Player.Instance.JournalItems.Contains(Postcard), 40));
			Assert.False(slots[1].IsLocked);
			Assert.True(EngineHost.RunUntil(() => !book.IsInteractionBlocked, 60));

			// Page 4, at the slider's end, lies beyond the unlocked group (pages 1-3, the colouring page still open): it says so.
			TapSlider(190f);
			Assert.Equal(4, book.CurrentPageNum);
			BookPage locked = CurrentPage(book);
			Assert.False(locked.tilesHolder.activeSelf);
			Assert.Equal("STORY_BOOK_PAGE_UNLOCKS_AT", locked.fullPageTextLabel.text);
			Tap("PrevTurn");
			Assert.True(EngineHost.RunUntil(() => book.CurrentPageNum == 3, 30));

			Tap("BookExitButton");
			Assert.True(EngineHost.RunUntil(Program.IsCharacterScreenUp, 120));
			Assert.Equal(new[] { Sticker, Postcard }, SavedInts("JournalItems"));
			Assert.Equal(1, PlayerPrefs.GetInt("BOOK_HAS_BEEN_OPENED"));
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J37 colouring ----

		// With the start's two paints and stamp, the player slides to the book's colouring page (3) and taps its paint icon.
		static ColouringScreen OpenColouringPage()
		{
			BookScreen book = OpenBook();
			TapSlider(100f);
			Assert.Equal(3, book.CurrentPageNum);
			EngineHost.RunSeconds(1);
			TapTo("PaintButton", ScreenType.ColouringScreen);
			EngineHost.RunSeconds(1); // the palette slides in
			return Find<ColouringScreen>();
		}

		[Fact]
		public void J37_ColouringPageTakesPencilInkFillAndStampsUndoesClearsAndSavesToTheGallery()
		{
			Assert.True(Program.Boot());
			ColouringScreen c = OpenColouringPage();
			CanvasController main = c.mainCanvasRoot.GetComponentInChildren<CanvasController>();
			LineConfig line = c.mainCanvasRoot.GetComponentInChildren<LineConfig>();
			CanvasController stickers = c.stickerCanvasRoot.GetComponentInChildren<CanvasController>(true);
			LineConfig stickerLine = c.stickerCanvasRoot.GetComponentInChildren<LineConfig>(true);
			Assert.Same(GameItemDatabase.FindByID(ColouringPicture).colouringConfig, main.StandInPageConfig);
			Assert.Equal("page503_stickers", stickers.StandInPageConfig.UniqueId);
			Color first = GameItemDatabase.FindByID(c.coloursList.idOfSelected).onUseCustom2;

			// The brush button steps pencil, ink, fill; a paint picked from the list colours the next stroke.
			main.StandInDraw(line);
			Tap("BrushButton");
			main.StandInDraw(line);
			Tap("BrushButton");
			Assert.Equal("button_paintbucket", c.brushButton.normalSprite);
			GameItemButton other = c.coloursList.GetAllGameItemButtons().First(b => b.gameItem.baseItem.id16 != c.coloursList.idOfSelected);
			Tap(other.gameObject);
			main.StandInDraw(line);
			Assert.Equal(new[] { c.pencilBrush, c.inkBrush, c.fillBrush }, main.StandInStrokes.Select(s => s.Brush));
			Assert.Equal(new[] { 0.15f, 1f, 1f }, main.StandInStrokes.Select(s => s.Scale));
			Assert.Equal(new[] { first, first, other.gameItem.baseItem.onUseCustom2 }, main.StandInStrokes.Select(s => s.Color));
			Tap("UndoButton");
			Assert.Equal(2, main.StandInStrokes.Count);

			// Stamps go on the sticker layer, with the stamp picked from the list; undo there leaves the painting.
			Tap("StampButton");
			Assert.True(c.stickerCanvasRoot.activeSelf);
			Assert.False(c.mainCanvasRoot.activeSelf);
			EngineHost.RunSeconds(1); // the stamps slide in
			Tap(c.stampsList.GetAllGameItemButtons().Single().gameObject);
			Assert.Equal(1, Player.Instance.GetNumTimesItemUsed(Stamp));
			stickers.StandInDraw(stickerLine);
			Assert.Same(GameItemDatabase.FindByID(Stamp).iconTexture, stickers.StandInStrokes.Single().Texture);
			Assert.Same(c.stickerBrush, stickers.StandInStrokes.Single().Brush);
			Tap("UndoButton");
			Assert.Empty(stickers.StandInStrokes);
			Assert.Equal(2, main.StandInStrokes.Count);
			Tap("BrushButton");
			Assert.True(c.mainCanvasRoot.activeSelf);
			Assert.Equal("button_paintbucket", c.brushButton.normalSprite);
			Tap("ClearButton");
			Assert.Empty(main.StandInStrokes);

			string log = MiniGameWorld.Logged(() =>
			{
				Tap("SaveButton");
				EngineHost.RunFrames(3);
			});
			string path = Path.Combine(Application.persistentDataPath, "Saves/PrireVik.jpg");
			Assert.True(File.Exists(path));
			Assert.Contains("saveImageToGallery: " + path, log);
			TapTo("ColouringBackButton", ScreenType.BookScreen);
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J38 backgrounds ----

		static void Browse(Backgrounds to)
		{
			for (int i = 0; i < 5 && CustomizationManager.Instance.CurrentBackgroundType != to; i++)
			{
				Tap("NextBackgroundButton");
			}
			// The player looks at it (the early-unlock popup's hiding, which each browse starts, takes 0.5 s).
			EngineHost.RunSeconds(1);
			Assert.Equal(to, CustomizationManager.Instance.CurrentBackgroundType);
			Assert.StartsWith(to.ToString(), CustomizationManager.Instance.CurrentBackground.name);
		}

		[Fact]
		public void J38_BackgroundsAreBrowsedBoughtOrUnlockedEarlyAndTheActiveOneIsSaved()
		{
			Assert.True(Program.Boot());
			TapTo("BackgroundsButton", ScreenType.CustomizationScreen);
			CustomizationScreen screen = Find<CustomizationScreen>();

			// A preview loads the background but does not save it.
			Browse(Backgrounds.PetersHouseInterior);
			Assert.Equal((int)Backgrounds.PetersHouseExterior, PlayerPrefs.GetInt("Background_Zenrevo"));
			Assert.True(screen.purchaseWidget.activeSelf);
			SetMoney(50, 0);
			Tap("BuyBackgroundButton");
			Assert.False(Owns(PetersHouseInterior));
			Assert.Equal(50, Player.Instance.gold);
			Assert.True(ScreenManager.Instance.HasQueuedUpOverlay());
			SetMoney(150, 0);
			Tap("BuyBackgroundButton");
			Assert.True(Owns(PetersHouseInterior));
			Assert.Equal(50, Player.Instance.gold);
			Assert.False(screen.purchaseWidget.activeSelf);

			// Below its level (5) the bedroom is unlocked early: short of gold, for 200 gold's worth of gems.
			Browse(Backgrounds.PetersBedroom);
			Assert.True(screen.lockedWidget.activeSelf);
			SetMoney(50, 5);
			Tap("BuyBackgroundButton");
			EarlyPurchaseBackground early = screen.earlyPurchasePopUp;
			Assert.True(early.gameObject.activeSelf);
			Assert.True(early.buyButtonGems.activeSelf && !early.buyButtonGold.activeSelf);
			Assert.Equal("2", early.priceLabelGems.text);
			Tap("BuyEarlyGemsButton");
			Assert.True(Owns(PetersBedroom));
			Assert.Equal(3, Player.Instance.gems);
			Assert.Equal(50, Player.Instance.gold);

			Browse(Backgrounds.PetersHouseInterior);
			Tap("SelectBackgroundButton");
			Tap("BackgroundsExitButton");
			Assert.True(EngineHost.RunUntil(Program.IsCharacterScreenUp, 120));
			Assert.Equal((int)Backgrounds.PetersHouseInterior, PlayerPrefs.GetInt("Background_Zenrevo"));
			Assert.StartsWith("PetersHouseInterior", CustomizationManager.Instance.CurrentBackground.name);
			Assert.Contains(SavedInts("GameItemSaveData"), d => d >> 16 == PetersBedroom);

			// The next launch shows the saved background.
			Program.Quit();
			Program.ResetKeepingData();
			BootToDebugScreen();
			Assert.Equal(Backgrounds.PetersHouseInterior, CustomizationManager.Instance.CurrentBackgroundType);
			Assert.StartsWith("PetersHouseInterior", CustomizationManager.Instance.CurrentBackground.name);

			// Level 5 (the level cheat, then the level-up screen) brings the bedroom and lights the button's marker: the
			// screen previews the bedroom, and leaving it keeps the chosen background.
			for (int i = 0; i < 3; i++)
			{
				Tap("AddOneLevels");
			}
			TapTo("ShowLevelUpScreen", ScreenType.LevelUpScreen);
			LeaveLevelUpScreen();
			TapTo("BackgroundsButton", ScreenType.CustomizationScreen);
			Assert.Equal(Backgrounds.PetersBedroom, CustomizationManager.Instance.CurrentBackgroundType);
			Tap("BackgroundsExitButton");
			Assert.True(EngineHost.RunUntil(Program.IsCharacterScreenUp, 120));
			Assert.Equal((int)Backgrounds.PetersHouseInterior, PlayerPrefs.GetInt("Background_Zenrevo"));
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J39 level map ----

		[Fact]
		public void J39_LevelMapShowsEachLevelWithItsUnlocksAndTheCharactersPin()
		{
			Assert.True(Program.Boot());
			TapTo("LevelMapButton", ScreenType.LevelMapScreen);
			LevelMapScreen map = Find<LevelMapScreen>();
			Dictionary<int, LevelMapIcon> icons = map.bezierRenderer.GetComponentsInChildren<LevelMapIcon>().ToDictionary(i => i.Level);
			Assert.Equal(8, Player.Instance.MaxLevel);
			Assert.Equal(Enumerable.Range(1, 8), icons.Keys.OrderBy(l => l));
			Assert.Equal("5", icons[5].levelLabel.text);
			Assert.Equal("item_bg_petershouseexterior", icons[1].majorUnlockSprite.spriteName);
			Assert.Equal("item_unlock_benjamin", icons[4].majorUnlockSprite.spriteName);
			Assert.Equal("item_bg_petersbedroom", icons[5].majorUnlockSprite.spriteName);
			Assert.Equal("item_unlock_lily", icons[6].majorUnlockSprite.spriteName);
			Assert.Equal("item_musicbox", icons[1].minorUnlockSprite.spriteName);
			Assert.True(icons[1].minorUnlockSprite.gameObject.activeSelf);
			Assert.False(icons[2].minorUnlockSprite.gameObject.activeSelf);
			Assert.True(icons[2].reachedObject.activeSelf);
			Assert.False(icons[3].reachedObject.activeSelf);
			// The pin stands at the level of the current background (level 1) and shows the character.
			Assert.Equal(icons[1].transform.localPosition, map.characterPin.transform.localPosition);
			Assert.Equal("map_pin_shrek", map.characterPinSprite.spriteName);
			// The settings button is for debug builds only.
			Assert.False(map.settingsButton.activeSelf);
			TapTo("MapExitButton", ScreenType.CharacterScreen);
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- J42 book tutorial ----

		static void Turn(PageTurn corner, BookScreen book, int page)
		{
			Tap(corner.gameObject);
			Assert.True(EngineHost.RunUntil(() => book.CurrentPageNum == page && !book.IsPageTurning, 60));
		}

		[Fact]
		public void J42_BookTutorialShowsItsPanelsOnceForACompletedPage()
		{
			Assert.True(Program.Boot());
			ScreenManager sm = ScreenManager.Instance;
			Player.Instance.AddItem(Sticker);
			Player.Instance.AddItem(Postcard);
			BookScreen book = OpenBook();
			Turn(book.nextPageTurn, book, 2);
			Assert.True(EngineHost.RunUntil(() => Player.Instance.JournalItems.Count == 2 && !book.IsInteractionBlocked, 120));
			Assert.False(sm.IsShowingTutorial);

			// Turning back to page 2, whose items are all in now, queues the completed-page tutorial's panel.
			Turn(book.previousPageTurn, book, 1);
			Turn(book.nextPageTurn, book, 2);
			Assert.Equal("Page complete!", sm.GetComponentInChildren<InfoOverlay>().InfoLabel.text);
			Tap(sm.GetComponentInChildren<InfoOverlay>().DeselectButton.gameObject);
			EngineHost.RunSeconds(0.5f);
			Assert.False(sm.IsShowingTutorial);
			Assert.True(Player.Instance.IsBookTutorialCompleted(BookTutorialType.CompletedPage));

			// Shown once: back on page 2 it does not come again.
			Turn(book.previousPageTurn, book, 1);
			Turn(book.nextPageTurn, book, 2);
			Assert.False(sm.IsShowingTutorial);
			Tap("BookExitButton");
			Assert.True(EngineHost.RunUntil(Program.IsCharacterScreenUp, 120));
			bool saved;
			new Serialiser(null).GetBool(Player.bookTutorialCompletedPrefix + "CompletedPage", out saved);
			Assert.True(saved);
			Assert.Empty(EngineHost.Exceptions);
		}

		// ---- the scheduled tasks' rules, with tables of their own ----

		const string TaskHeader = "version:1\nTaskName,AllowedCharacters,Description,Notes,Delay,FirstCallDelay,RepeatInterval,MaxOccurrences,MinLevel,OnEnterIdleState,OnFinishCharacterGame,CharacterFallAsleep,CharacterWakeUp,OnLevelUp,OnCharacterTap\n";

		// Boots with the task table fed and the pet idle; returns the pet's head, which the player taps.
		static GameObject BootWithTasks(string table)
		{
			Assert.True(Program.Boot());
			ScheduledTaskManager.Instance.sheduledTaskConfig.SendMessage("SetConfig", ConfigFile.ParseTextFile(TaskHeader + table));
			GameModule.CurrentCharacter.GetComponent<Animator>().Play("IdleBreath");
			EngineHost.RunFrame();
			return GameObject.Find("HeadCollider");
		}

		[Fact]
		public void ScheduledTaskRules_FiresOnItsTriggerAfterItsDelayAndWaitsItsInterval()
		{
			// The rating prompt after a tap on the pet, 1 s later; again after a minute's play at the earliest.
			GameObject head = BootWithTasks("AskForRating,AnyCharacter,,,1,0,1,2,2,false,false,false,false,false,true\n");
			Func<int> prompts = () => ScreenManager.Instance.GetComponentsInChildren<RateAppModal>().Length;
			const string calls = "SHEDULEDTASK_NUMBER_OF_CALLSAskForRating";

			// Other messages do not trigger it.
			MessageManager.SendToListeners(new Message(head, MessageID.OnLevelUp));
			head.SendMessage("OnClick");
			EngineHost.RunSeconds(0.5f);
			Assert.Equal(0, prompts());
			Assert.True(EngineHost.RunUntil(() => prompts() == 1, 60));
			Assert.Equal(1, PlayerPrefs.GetInt(calls));

			head.SendMessage("OnClick");
			EngineHost.RunSeconds(3);
			Assert.Equal(1, PlayerPrefs.GetInt(calls));
			EngineHost.RunSeconds(60);
			GameModule.CurrentCharacter.GetComponent<Animator>().Play("IdleBreath");
			EngineHost.RunFrame();
			head.SendMessage("OnClick");
			Assert.True(EngineHost.RunUntil(() => prompts() == 2, 90));
			Assert.Equal(2, PlayerPrefs.GetInt(calls));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void ScheduledTaskRules_WaitForTheirMinimumLevelAndStopAtTheirMaximumCalls()
		{
			GameObject head = BootWithTasks("AskForRating,AnyCharacter,,,0,0,0,0,3,false,false,false,false,false,true\n"
				+ "DebugCall,AnyCharacter,,,0,0,0,1,1,false,false,false,false,false,true\n");
			head.SendMessage("OnClick");
			EngineHost.RunSeconds(4);
			Assert.Equal(1, PlayerPrefs.GetInt("SHEDULEDTASK_NUMBER_OF_CALLSDebugCall"));
			Assert.False(PlayerPrefs.HasKey("SHEDULEDTASK_NUMBER_OF_CALLSAskForRating"));

			Scenes.SetField(Player.Instance, "level", 3);
			head.SendMessage("OnClick");
			EngineHost.RunSeconds(4);
			Assert.Equal(1, PlayerPrefs.GetInt("SHEDULEDTASK_NUMBER_OF_CALLSDebugCall"));
			Assert.Equal(1, PlayerPrefs.GetInt("SHEDULEDTASK_NUMBER_OF_CALLSAskForRating"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
