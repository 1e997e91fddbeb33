using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;
using GameStart;

namespace Game.Tests
{
	// A web server on 127.0.0.1 that answers the paths it was given (matched by their end) and 404 otherwise.
	sealed class LocalServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly Dictionary<string, string> Files = new Dictionary<string, string>();
		public readonly List<string> Requests = new List<string>();
		public readonly string Url;

		public LocalServer()
		{
			Url = "http://127.0.0.1:" + FreePort() + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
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
				string body = null;
				lock (Requests)
				{
					Requests.Add(path);
					foreach (var f in Files)
					{
						if (path.EndsWith(f.Key, StringComparison.Ordinal))
						{
							body = f.Value;
						}
					}
				}
				ctx.Response.StatusCode = body != null ? 200 : 404;
				byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
		}

		public int RequestCount
		{
			get { lock (Requests) { return Requests.Count; } }
		}

		public void Dispose()
		{
			listener.Close();
		}
	}

	public class SystemJobTests : EngineTest
	{
		const string XpHeader = "XP,ItemIds,ItemCounts,Coins,Gems,MaxStickerPage,StickerChance\n";

		// Objects built under an inactive root, then woken together, as a scene's objects are.
		static GameObject root;

		static T Add<T>(string name) where T : Component
		{
			var go = new GameObject(name);
			go.transform.parent = root.transform;
			return go.AddComponent<T>();
		}

		static void BuildScene(Action build)
		{
			root = new GameObject("Scene");
			root.SetActive(false);
			build();
			root.SetActive(true);
		}

		// The system module as the GameModules scene holds it, its verifier and download URL pointed at this machine.
		static SystemModule AddSystemModule(string checkUrl, string downloadUrl)
		{
			Add<InternetReachabilityVerifier>("InternetReachabilityVerifier").customMethodURL = checkUrl;
			var system = Add<SystemModule>("SystemModule");
			system.ReleaseDownloadURL = downloadUrl;
			return system;
		}

		static bool Wait(Func<bool> cond, int frames = 300)
		{
			return EngineHost.RunUntil(() =>
			{
				Thread.Sleep(10);
				return cond();
			}, frames);
		}

		static TextAsset Table(string name, string text)
		{
			var asset = new TextAsset(text);
			asset.name = name;
			return asset;
		}

		[Fact]
		public void J4_BundledTablesReachConsumers_NewerDownloadReplaces_FailedFetchKeepsBundled()
		{
			using (var server = new LocalServer())
			{
				// Only the generic file is served: the currency-specific URL fails first and the code falls back.
				server.Files["/ConfigFiles/100/Android/LevelXPTable.csv"] = "version:2\n" + XpHeader + "150,,,10,1,1,50\n300,,,20,2,2,50\n450,,,30,3,3,50\n";
				var announced = new List<int>();
				var ear = new GameObject("ear");
				MessageManager.RegisterListener(MessageID.OnConfigFileLoaded, ear, m => announced.Add(m.intMessageValue));
				LevelXPTable xp = null;
				Player player = null;
				BuildScene(() =>
				{
					AddSystemModule(server.Url + "generate_204", server.Url);
					player = Add<Player>("Player");
					xp = Add<LevelXPTable>("LevelXPTable");
					Add<PlayerConfig>("PlayerConfig");
					// ConfigFileManager is internal to the game's assembly: its inspector list is filled as serialisation would.
					var go = new GameObject("ConfigFileManager");
					go.transform.parent = root.transform;
					var manager = go.AddComponent(typeof(ConfigSetup).Assembly.GetType("ConfigFileManager"));
					manager.GetType().GetField("configSetups").SetValue(manager, new List<ConfigSetup>
					{
						new ConfigSetup { configFileType = ConfigFileType.LevelXPTableConfig, download = true, textAsset = Table("LevelXPTable", "version:1\n" + XpHeader + "100,,,10,1,1,50\n200,,,20,2,2,50\n") },
						new ConfigSetup { configFileType = ConfigFileType.PlayerInitConfig, download = true, textAsset = Table("PlayerInit", "version:1\r\nGold,Gems,Peter,Benjamin,Lily\r\n120,7,true,false,false\r\n") },
					});
				});

				// Bundled: parsed and handed over at once.
				Assert.Equal(2, xp.NumLevels);
				Assert.Equal(100, xp.GetXP(1));
				Assert.Equal(120, player.startGold);
				Assert.Equal(7, player.startGems);

				Assert.True(Wait(() => server.RequestCount >= 5 && announced.FindAll(t => t == (int)ConfigFileType.LevelXPTableConfig).Count == 2));
				EngineHost.RunUntil(() => { Thread.Sleep(10); return false; }, 10);

				// Newer table replaced the bundled one and was announced again; the failed one stays bundled, announced once.
				Assert.Equal(3, xp.NumLevels);
				Assert.Equal(150, xp.GetXP(1));
				Assert.Equal(30, xp.GetCoinsReward(3));
				Assert.Equal(120, player.startGold);
				Assert.Single(announced.FindAll(t => t == (int)ConfigFileType.PlayerInitConfig));
				Assert.Contains(server.Requests, p => p.EndsWith("/ConfigFiles/100/Android/PlayerInit.csv"));
				Assert.Empty(EngineHost.Exceptions);
				MessageManager.UnregisterListeners(ear);
			}
		}

		[Fact]
		public void ConfigFile_HeaderAndRowRules()
		{
			// A missing or non-numeric (zero) version rejects the whole file.
			Assert.Null(ConfigFile.ParseTextFile("A,B\n1,2"));
			Assert.Null(ConfigFile.ParseTextFile("version:x\nA,B\n1,2"));

			// Version among other metadata; CRLF and LF; rows with the wrong column count and empty lines dropped.
			var data = ConfigFile.ParseTextFile("name:t;Version:3\r\nA,B,C\r\n1,2,3\r\n4,5\n\n6,7,8,9\n10,11,12");
			Assert.Equal(3, data.version);
			Assert.Equal(3, data.numColumns);
			Assert.Equal(2, data.numRows);
			Assert.Equal(new[] { "10", "11", "12" }, data.rows[1]);

			// A missing cell or row is refused.
			string s;
			int i;
			Assert.False(data.GetStringValue(3, 0, out s));
			Assert.False(data.GetIntValue(0, 2, out i));
			Assert.Equal(-1, i);
		}

		[Fact]
		public void ScreenHistory_KeepsTheLatestTenNewestFirst()
		{
			var history = new ScreenHistory();
			Assert.Null(history.Pop());
			for (int i = 0; i < 15; i++)
			{
				history.Push(new ScreenManager.ChangeScreenData(ScreenType.StoreScreen, new ScreenState(i, false)));
			}
			var kept = new List<int>();
			while (history.HasData())
			{
				kept.Add(history.Pop().setupData);
			}
			Assert.Equal(new[] { 14, 13, 12, 11, 10, 9, 8, 7, 6, 5 }, kept);
		}

		[Fact]
		public void J5_InternetCheck_SuccessWhenCheckUrlAnswers_FailureAfterTimeOut()
		{
			var got = new List<MessageID>();
			var ear = new GameObject("ear");
			MessageManager.RegisterListener(MessageID.OnTestInternetConnectivitySuccess, ear, m => got.Add(m.ID));
			MessageManager.RegisterListener(MessageID.OnTestInternetConnectivityFailure, ear, m => got.Add(m.ID));
			using (var server = new LocalServer())
			{
				server.Files["/generate_204"] = "";
				BuildScene(() => AddSystemModule(server.Url + "generate_204", server.Url));
				Assert.True(Wait(() => got.Count > 0));
				Assert.Equal(new[] { MessageID.OnTestInternetConnectivitySuccess }, got);
				Assert.True(Time.time < 5f);
			}

			// Nothing listens on the check URL: failure, once, after the 5 s time-out.
			got.Clear();
			BuildScene(() => AddSystemModule("http://127.0.0.1:" + LocalServer.FreePort() + "/generate_204", "http://127.0.0.1:1/"));
			EngineHost.RunSeconds(4.5f);
			Assert.Empty(got);
			Assert.True(EngineHost.RunUntil(() => got.Count > 0, 30));
			Assert.Equal(new[] { MessageID.OnTestInternetConnectivityFailure }, got);
			Assert.Empty(EngineHost.Exceptions);
			MessageManager.UnregisterListeners(ear);
		}

		[Fact]
		public void J6_SetPausePausesAndResumesPlayingAudioAndTime_OnHideSetsTimeScale()
		{
			GameModule game = null;
			AudioSource music = null;
			AudioSource stopped = null;
			GameObject itemDb = EngineHost.RegisterPrefab("test/db", () => new GameObject("db", typeof(GameItemDatabase)));
			GameObject shops = EngineHost.RegisterPrefab("test/shops", () => new GameObject("shops", typeof(Vendors)));
			GameObject xp = EngineHost.RegisterPrefab("test/xp", () => new GameObject("xp", typeof(LevelXPTable)));
			BuildScene(() =>
			{
				game = Add<GameModule>("GameModule");
				game._GameItemDatabasePrefab = itemDb;
				game._ShopsPrefab = shops;
				game._LevelXPTablePrefab = xp;
				music = Add<AudioSource>("Music");
				music.clip = new AudioClip { length = 60f };
				stopped = Add<AudioSource>("Sfx");
				stopped.clip = new AudioClip { length = 60f };
			});
			music.Play();
			EngineHost.RunFrames(30);
			float at = music.time;

			game.SetPause(true);
			float pausedAt = Time.time;
			EngineHost.RunFrames(30);
			Assert.True(game.Paused);
			Assert.False(music.isPlaying);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(pausedAt, Time.time);
			Assert.Equal(at, music.time, 3);

			game.SetPause(false);
			Assert.True(music.isPlaying);
			Assert.False(stopped.isPlaying);
			Assert.Equal(1f, Time.timeScale);
			EngineHost.RunFrames(30);
			Assert.Equal(at + 1f, music.time, 2);

			var system = new GameObject("system");
			system.SetActive(false);
			var module = system.AddComponent<SystemModule>();
			module.OnHide(false);
			Assert.Equal(0f, Time.timeScale);
			module.OnHide(true);
			Assert.Equal(1f, Time.timeScale);
			Assert.Empty(EngineHost.Exceptions);
		}

		static void Go(ScreenType screen)
		{
			ScreenManager.Instance.SetScreen(screen);
			Assert.True(EngineHost.RunUntil(() => !ScreenManager.Instance.IsTransitioningScreen && ScreenManager.Instance.CurrentScreen == screen, 120), "entering " + screen);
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
			Assert.True(GameStart.Program.Boot());
			ScreenManager screens = ScreenManager.Instance;
			EngineHost.RunSeconds(1f);

			// The character screen opens the exit dialog; its cancel closes it and the game goes on.
			Assert.Equal(ScreenType.CharacterScreen, Back());
			ExitGameDialog dialog = screens.GetComponentInChildren<ExitGameDialog>();
			Assert.NotNull(dialog);
			Assert.True(screens.HasQueuedUpOverlay());
			dialog.Cancel();
			EngineHost.RunFrame();
			Assert.False(screens.HasQueuedUpOverlay());

			// A screen whose back key goes to a fixed screen (most do: settings, feeding, game select, level map, ...).
			Go(ScreenType.SettingsScreen);
			Assert.Equal(ScreenType.CharacterScreen, Back());

			// The store, opened to top up gems: its vendor menu goes back through the history: the character screen is
			// popped (the settings screen is next), nothing is pushed.
			StoreScreen store = screens.GetComponentInChildren<StoreScreen>(true);
			screens.GoToBuyGems();
			Assert.True(EngineHost.RunUntil(() => screens.CurrentScreen == ScreenType.StoreScreen && !screens.IsTransitioningScreen, 120));
			EngineHost.RunSeconds(1f);
			Assert.False(store.mainMenu.activeSelf);
			Assert.Equal(ScreenType.CharacterScreen, Back());
			Assert.Equal(ScreenType.SettingsScreen, screens.LastScreenVisited().screen);

			// From its main menu, back leaves the store.
			Go(ScreenType.StoreScreen);
			Assert.True(store.mainMenu.activeSelf);
			Assert.Equal(ScreenType.CharacterScreen, Back());
			Assert.Equal(ScreenType.StoreScreen, screens.LastScreenVisited().screen);

			// With the history empty, going back through it falls back to the character screen (not the settings).
			Go(ScreenType.SettingsScreen);
			screens.GoToBuyGems();
			Assert.True(EngineHost.RunUntil(() => screens.CurrentScreen == ScreenType.StoreScreen && !screens.IsTransitioningScreen, 120));
			Scenes.SetField(screens, "screenHistory", new ScreenHistory());
			Assert.Equal(ScreenType.CharacterScreen, Back());

			// The colouring screen goes back to the book.
			Go(ScreenType.ColouringScreen);
			Assert.Equal(ScreenType.BookScreen, Back());
			// Nothing thrown by the screens' switching and back handling (the store's vendor list is not part of this job).
			Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace.Contains("ScreenBase") || e.StackTrace.Contains("ScreenManager"));
		}
	}
}
