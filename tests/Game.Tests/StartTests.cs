using System.Collections.Generic;
using GameStart;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// J1-J3 through the start: the first scene's gate to the character screen, the save game's defaults and
	// the quit path's hard save restored on the next launch.
	public class StartTests : EngineTest
	{
		[Fact]
		public void LaunchReachesCharacterScreenWithPlayerInitDefaults()
		{
			List<Message> tables = Record(MessageID.OnConfigFileLoaded);
			List<Message> loaded = Record(MessageID.OnFinishLoadSaveGame);
			// As the program runs: launch, frames, then the quit path.
			Program.Run(120);
			Assert.True(EngineHost.HasQuit);
			Assert.True(Program.IsCharacterScreenUp());

			// Each bundled table is parsed and announced to its consumers; no save, so no OnFinishLoadSaveGame.
			foreach (string table in Scenes.ConfigTables)
			{
				int type = (int)System.Enum.Parse(typeof(ConfigFileType), table);
				Assert.Contains(tables, m => m.intMessageValue == type && m.Source.GetComponent<ConfigFile>().CsvData != null);
			}
			Assert.Empty(loaded);

			Assert.Equal(ScreenType.CharacterScreen, ScreenManager.Instance.ActiveScreen._ScreenType);
			Assert.Equal(CharacterType.Peter, GameModule.CurrentCharacterType);
			Assert.Equal(Backgrounds.PetersHouseExterior, CustomizationManager.Instance.CurrentBackgroundType);
			// PlayerInitConfig: 200 gold, 10 gems, Peter only; Player.InitDefault: level 2 and three carrots.
			Assert.Equal(200, Player.Instance.gold);
			Assert.Equal(10, Player.Instance.gems);
			Assert.Equal(2, Player.Instance.Level);
			Assert.True(Player.Instance.IsCharacterAvailable(CharacterType.Peter));
			Assert.False(Player.Instance.IsCharacterAvailable(CharacterType.Benjamin));
			Assert.Equal(3, Owned(Prefabs.Carrot));
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void QuitHardSavesAndNextLaunchRestoresIt()
		{
			Assert.True(Program.Boot());
			// Progress after the last screen change's soft save: only the quit's hard save keeps it.
			Player.Instance.AddGold(55);
			Player.Instance.UnlockCharacter(CharacterType.Benjamin);
			Player.Instance.AddItems(Prefabs.Lettuce, 2);
			Player.Instance.QueueAward(Prefabs.Radish, 2);
			Player.Instance.SetItemAsUsed(Prefabs.MusicBox);
			Player.Instance.CurrentQuest = new Quest(CharacterType.Peter, Prefabs.Lettuce, 2);
			// The chest screen's claim is switched off, so the day's index is moved on by hand.
			Scenes.SetField(DailyRewardManager.Instance, "dailyRewardIndex", 1);

			// SystemModule cancels this quit, hard-saves, and quits again on SaveComplete.
			Application.Quit();
			Assert.True(EngineHost.RunUntil(() => EngineHost.HasQuit, 60));

			Program.ResetKeepingData();
			// An achievement in the save comes back and is saved again with the boot's first soft save.
			PlayerPrefsX.SetStringArray("UnlockedAchievements", new[] { "FirstFeed" });
			List<Message> loaded = Record(MessageID.OnFinishLoadSaveGame);
			// As the program runs: launch, frames, then the quit path.
			Program.Run(120);
			Assert.True(EngineHost.HasQuit);
			Assert.True(Program.IsCharacterScreenUp());
			Assert.Single(loaded);
			Assert.Equal(new[] { "FirstFeed" }, PlayerPrefsX.GetStringArray("UnlockedAchievements"));

			Assert.Equal(255, Player.Instance.gold);
			Assert.True(Player.Instance.IsCharacterAvailable(CharacterType.Benjamin));
			Assert.Equal(3, Owned(Prefabs.Carrot));
			Assert.Equal(2, Owned(Prefabs.Lettuce));
			Assert.Equal(new[] { Prefabs.Radish, Prefabs.Radish }, Player.Instance.QueuedAwards);
			Assert.Equal(1, Player.Instance.GetNumTimesItemUsed(Prefabs.MusicBox));
			Quest quest = Player.Instance.CurrentQuest;
			Assert.Equal(new[] { (int)CharacterType.Peter, Prefabs.Lettuce, 2 }, new[] { (int)quest.character, quest.foodID, quest.count });
			// Day two's prize (DailyRewards.csv row 2: three lettuces in the first chest).
			BaseItem prize = null;
			int count = 0;
			DailyRewardManager.Instance.GetPrize(0, ref prize, ref count);
			Assert.Equal(Prefabs.Lettuce, prize.id16);
			Assert.Equal(3, count);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void ScreenChangePauseAndExitDialogSaveButNotBeforeTheLoad()
		{
			// A save before the save game has tried to load is dropped.
			SaveGameUtility early = new GameObject("Save").AddComponent<SaveGameUtility>();
			early.StartCoroutine(early.Save(false));
			Assert.False(PlayerPrefs.HasKey("SaveTimeStamp"));
			Object.DestroyImmediate(early.gameObject);

			Assert.True(Program.Boot());
			Player.Instance.AddGold(5);
			TapTo("SettingsButton", ScreenType.SettingsScreen);
			Assert.True(EngineHost.RunUntil(() => PlayerPrefs.GetInt("PlayerGold") == 205, 60));

			Player.Instance.AddGold(5);
			EngineHost.Pause(true);
			Assert.Equal(210, PlayerPrefs.GetInt("PlayerGold"));
			EngineHost.Pause(false);

			// Back (the device's back key) on the character screen, then the exit dialog's OK: the first quit is
			// cancelled, a hard save runs, and the game quits on SaveComplete.
			EngineHost.QueueKeyDown(KeyCode.Escape);
			Assert.True(EngineHost.RunUntil(Program.IsCharacterScreenUp, 120));
			Player.Instance.AddGold(5);
			EngineHost.QueueKeyDown(KeyCode.Escape);
			EngineHost.RunFrames(3);
			ExitGameDialog dialog = ScreenManager.Instance.GetComponentInChildren<ExitGameDialog>();
			Tap(dialog.transform.Find("ExitGameBox(Clone)/OKButton").gameObject);
			Assert.True(EngineHost.RunUntil(() => EngineHost.HasQuit, 60));
			Assert.Equal(215, PlayerPrefs.GetInt("PlayerGold"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
