using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GameStart;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// A web server on 127.0.0.1 that answers the paths ending in one of its keys, and 404 otherwise.
	sealed class LocalServer : Dictionary<string, string>, IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";

		public LocalServer()
		{
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		// A port nothing listens on once this returns.
		public static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string path = ctx.Request.Url.AbsolutePath;
				string body;
				lock (this)
				{
					body = this.Where(f => path.EndsWith(f.Key, StringComparison.Ordinal)).Select(f => f.Value).FirstOrDefault();
				}
				ctx.Response.StatusCode = body != null ? 200 : 404;
				byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}

	// J3-J7 through the start (J3's save on a screen change, a pause and the exit dialog's OK are in StartTests).
	public class SystemJobTests : EngineTest
	{
		// The start's settings (read at Boot) for the span of a test.
		sealed class Env : IDisposable
		{
			readonly Dictionary<string, string> old = new Dictionary<string, string>();

			public Env(params string[] pairs)
			{
				for (int i = 0; i < pairs.Length; i += 2)
				{
					old[pairs[i]] = Environment.GetEnvironmentVariable(pairs[i]);
					Environment.SetEnvironmentVariable(pairs[i], pairs[i + 1]);
				}
			}

			public void Dispose()
			{
				foreach (KeyValuePair<string, string> v in old)
				{
					Environment.SetEnvironmentVariable(v.Key, v.Value);
				}
			}
		}

		static readonly string ClosedUrl = "http://127.0.0.1:" + LocalServer.FreePort() + "/";

		// Frames with a little real time each, for the fetches on other threads.
		static bool Wait(Func<bool> cond, int frames = 300)
		{
			return EngineHost.RunUntil(() =>
			{
				Thread.Sleep(5);
				return cond();
			}, frames);
		}

		static string Bundled(string table)
		{
			return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Config", table + ".csv")).Replace("version:1", "version:2");
		}

		// One value from each table's consumer, in the order of Scenes.ConfigTables.
		static object[] Consumed()
		{
			BaseItem prize = null;
			int count = 0;
			DailyRewardManager.Instance.GetPrize(0, ref prize, ref count);
			return new object[]
			{
				CharacterDataManager.Instance.GetCharacterData(CharacterType.Peter).TimeToRestoreFood,
				GameModule.Instance.LevelXPTable.NumLevels,
				AdManager.Instance.adManagerConfig.GetConfigData(AdvertLocation.ShopScreenGem).rewardAmount,
				TutorialManager.Instance.config.tutorialConfigList.Count,
				ScheduledTaskManager.Instance.sheduledTaskConfig.tasks[0].taskName,
				string.Join(";", Player.Instance.StartCharacters),
				prize.id16 + "x" + count,
				StoryBookDataManager.Instance.GetPageData(1).bookPageType,
			};
		}

		[Fact]
		public void J4_BundledTablesReachTheirConsumers_DownloadedOnesReplaceThem()
		{
			// Downloads on, at a closed port: every bundled table reaches its consumer and stays.
			using (new Env("GAME_CONFIG_DOWNLOAD", "1", "GAME_DOWNLOAD_URL", ClosedUrl))
			{
				Assert.True(Program.Boot());
			}
			// Time for the fetches to fail.
			Wait(() => false, 20);
			Assert.Equal(new object[] { 21600, 8, 2, 7, "AskForRating", "Peter", Prefabs.Carrot + "x2", BookPageType.Intro }, Consumed());

			// Served (the generic file, after the currency-specific one is not found): newer level, character and
			// player-start tables replace the bundled ones; the others stay.
			EngineHost.Reset();
			using (LocalServer server = new LocalServer())
			using (new Env("GAME_CONFIG_DOWNLOAD", "1", "GAME_DOWNLOAD_URL", server.Url))
			{
				server["/LevelXPTableConfig.csv"] = "version:2\nXPRequired,RewardItemIds,RewardItemCounts,RewardCoins,RewardGems,MaxStickerPage,ChanceOfNewSticker\n0,,,0,0,2,0\n50,,,10,0,2,50\n";
				server["/CharacterDataConfig.csv"] = Bundled("CharacterDataConfig").Replace("Peter,21600", "Peter,999");
				server["/PlayerInitConfig.csv"] = Bundled("PlayerInitConfig").Replace("true,false,false", "true,true,false");
				Assert.True(Program.Boot());
				Assert.True(Wait(() => GameModule.Instance.LevelXPTable.NumLevels == 2 && Player.Instance.StartCharacters.Count == 2 && (int)Consumed()[0] == 999));
			}
			Assert.Equal(new object[] { 999, 2, 2, 7, "AskForRating", "Peter;Benjamin", Prefabs.Carrot + "x2", BookPageType.Intro }, Consumed());
			// The new game's character timers, set before the table came, are kept.
			Assert.True(CharacterDataManager.Instance.GetCharacterData(CharacterType.Peter).TimeFoodEmpty > 0);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J5_InternetCheckSucceedsAtALocalServerAndFailsAtAClosedPort()
		{
			List<Message> ok = Record(MessageID.OnTestInternetConnectivitySuccess);
			List<Message> failed = Record(MessageID.OnTestInternetConnectivityFailure);
			using (LocalServer server = new LocalServer { { "/check", "" } })
			using (new Env("GAME_CHECK_URL", server.Url + "check"))
			{
				Assert.True(Program.Boot());
				Assert.True(Wait(() => ok.Count > 0));
			}
			Assert.Empty(failed);

			EngineHost.Reset();
			ok = Record(MessageID.OnTestInternetConnectivitySuccess);
			failed = Record(MessageID.OnTestInternetConnectivityFailure);
			using (new Env("GAME_CHECK_URL", ClosedUrl))
			{
				Assert.True(Program.Boot());
				Assert.True(Wait(() => failed.Count > 0));
			}
			Assert.Empty(ok);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void J6_ARewardVideoPausesTheGameWhileItIsUp()
		{
			using (LocalServer server = new LocalServer { { "/check", "" } })
			using (new Env("GAME_CHECK_URL", server.Url + "check"))
			{
				Assert.True(Program.Boot());
				Assert.True(Wait(() => InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified));
			}
			// The ads are fetched 15 s after start-up.
			EngineHost.RunSeconds(16f);
			ScreenManager sm = ScreenManager.Instance;
			TapTo("StoreButton", ScreenType.StoreScreen);
			Tap("WishShopButton");
			AudioSource music = UnityEngine.Object.FindObjectsOfType<AudioSource>().First(a => a.isPlaying);
			int gems = Player.Instance.gems;

			// The wish shop's gem video, then the prompt's OK.
			VendorItemButton video = sm.GetComponentsInChildren<VendorItemButton>().First(b => b.GetGameItem().id16 == Prefabs.GemVideo);
			Tap(video.priceWidget.buyButton);
			Tap(sm.GetComponentInChildren<PromptWatchVideo>().transform.Find("WatchVideoModal(Clone)/OKButton").gameObject);
			Assert.True(GameModule.Instance.Paused);
			Assert.Equal(0f, Time.timeScale);
			Assert.False(music.isPlaying);

			EngineHost.RunFrames(3);
			Assert.False(GameModule.Instance.Paused);
			Assert.Equal(1f, Time.timeScale);
			Assert.True(music.isPlaying);
			Assert.Equal(gems + 2, Player.Instance.gems);
			Assert.Empty(EngineHost.Exceptions);
		}

		[Fact]
		public void ScreenHistory_KeepsTheLatestTenNewestFirst()
		{
			ScreenHistory history = new ScreenHistory();
			Assert.Null(history.Pop());
			for (int i = 0; i < 15; i++)
			{
				history.Push(new ScreenManager.ChangeScreenData(ScreenType.StoreScreen, new ScreenState(i, false)));
			}
			List<int> kept = new List<int>();
			while (history.HasData())
			{
				kept.Add(history.Pop().setupData);
			}
			Assert.Equal(new[] { 14, 13, 12, 11, 10, 9, 8, 7, 6, 5 }, kept);
		}

		// The character screen's button to the screen.
		static void Go(string button, ScreenType screen)
		{
			TapTo(button, screen);
			EngineHost.RunSeconds(1f);
		}

		static ScreenType Back()
		{
			EngineHost.QueueKeyDown(KeyCode.Escape);
			EngineHost.RunFrames(3);
			EngineHost.RunUntil(() => !ScreenManager.Instance.IsTransitioningScreen, 120);
			EngineHost.RunSeconds(1f);
			return ScreenManager.Instance.CurrentScreen;
		}

		[Fact]
		public void J7_EscapeRunsEachScreensBackHandling()
		{
			Assert.True(Program.Boot());
			ScreenManager screens = ScreenManager.Instance;
			EngineHost.RunSeconds(1f);

			// The character screen opens the exit dialog; its Cancel button closes it and the game goes on.
			Assert.Equal(ScreenType.CharacterScreen, Back());
			ExitGameDialog dialog = screens.GetComponentInChildren<ExitGameDialog>();
			Assert.True(screens.HasQueuedUpOverlay());
			Tap(dialog.transform.Find("ExitGameBox(Clone)/CancelButton").gameObject);
			Assert.False(screens.HasQueuedUpOverlay());
			Assert.False(EngineHost.HasQuit);

			// A screen whose back key goes to a fixed screen (most do: settings, feeding, game select, level map, ...).
			Go("SettingsButton", ScreenType.SettingsScreen);
			Assert.Equal(ScreenType.CharacterScreen, Back());

			// The store, opened to top up gems: its vendor menu goes back through the history: the character screen is
			// popped (the settings screen is next), nothing is pushed.
			StoreScreen store = screens.GetComponentInChildren<StoreScreen>(true);
			Go("GemsButton", ScreenType.StoreScreen);
			Assert.False(store.mainMenu.activeSelf);
			Assert.Equal(ScreenType.CharacterScreen, Back());
			Assert.Equal(ScreenType.SettingsScreen, screens.LastScreenVisited().screen);

			// From its main menu, back leaves the store.
			Go("StoreButton", ScreenType.StoreScreen);
			Assert.True(store.mainMenu.activeSelf);
			Assert.Equal(ScreenType.CharacterScreen, Back());
			Assert.Equal(ScreenType.StoreScreen, screens.LastScreenVisited().screen);

			// With the history empty, going back through it falls back to the character screen.
			Go("GemsButton", ScreenType.StoreScreen);
			Scenes.SetField(screens, "screenHistory", new ScreenHistory());
			Assert.Equal(ScreenType.CharacterScreen, Back());

			// The colouring screen, opened from the book's colouring page (3), goes back to the book.
			TapTo("JournalButton", ScreenType.BookScreen);
			for (int i = 0; i < 2; i++)
			{
				Tap("NextTurn");
				EngineHost.RunSeconds(1f);
			}
			TapTo("PaintButton", ScreenType.ColouringScreen);
			EngineHost.RunSeconds(1f);
			Assert.Equal(ScreenType.BookScreen, Back());
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
