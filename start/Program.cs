using System;
using System.IO;
using UnityEngine;

namespace GameStart
{
	// Does what Unity does when the game is launched: registers the scenes and prefabs that the code loads by
	// name, loads the first scene and runs the frame loop. The game's own code does the rest.
	public static class Program
	{
		public const int DefaultFrames = 600;

		public static int Main(string[] args)
		{
			int frames = DefaultFrames;
			for (int i = 0; i < args.Length - 1; i++)
			{
				if (args[i] == "--frames")
				{
					frames = int.Parse(args[i + 1]);
				}
			}
			foreach (string type in Settings.DebugLogTypes)
			{
				WelteTix.DebugLog.SetEnabled((WelteTix.DebugType)Enum.Parse(typeof(WelteTix.DebugType), type), true);
			}
			Run(frames);
			return 0;
		}

		// Launch, run the frames, then quit through Application.Quit as the player closing the app would.
		public static void Run(int frames)
		{
			Launch();
			bool announced = false;
			for (int i = 0; i < frames && !EngineHost.HasQuit; i++)
			{
				EngineHost.RunFrame();
				if (!announced && IsCharacterScreenUp())
				{
					announced = true;
					Debug.Log("[Start] Character screen is up after " + EngineHost.FrameCount + " frames");
				}
			}
			Quit();
			Debug.Log("[Start] Stopped after " + EngineHost.FrameCount + " frames, " + EngineHost.Exceptions.Count + " exceptions");
		}

		// Registers everything and loads the first scene; the frames are the caller's.
		public static void Launch()
		{
			Scenes.Register();
			Scenes.LoadFirst();
		}

		// Launches and runs frames until the character screen is the active screen; false if it never is.
		public static bool Boot(int maxFrames = DefaultFrames)
		{
			Launch();
			bool up = EngineHost.RunUntil(IsCharacterScreenUp, maxFrames);
			if (up)
			{
				Debug.Log("[Start] Character screen is up after " + EngineHost.FrameCount + " frames");
			}
			return up;
		}

		// The game's quit path: the first quit is cancelled, a hard save runs, and SaveComplete quits.
		public static void Quit()
		{
			if (!EngineHost.HasQuit)
			{
				Application.Quit();
				EngineHost.RunUntil(() => EngineHost.HasQuit, 300);
			}
		}

		public static bool IsCharacterScreenUp()
		{
			ScreenManager sm = ScreenManager.Instance;
			return sm != null && sm.ActiveScreen != null && sm.ActiveScreen._ScreenType == ScreenType.CharacterScreen && !sm.IsTransitioningScreen;
		}

		// A fresh engine stand-in whose app storage (PlayerPrefs, the expansion file) is the previous run's, as a
		// device keeps it between launches.
		public static void ResetKeepingData()
		{
			string previous = Application.persistentDataPath;
			EngineHost.Reset();
			string now = Application.persistentDataPath;
			CopyDirectory(previous, now);
		}

		static void CopyDirectory(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
			{
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
			}
			foreach (string dir in Directory.GetDirectories(from))
			{
				CopyDirectory(dir, Path.Combine(to, Path.GetFileName(dir)));
			}
		}
	}

	// The start's settings, from the environment: no address outside this machine is reached unless set.
	public static class Settings
	{
		// Where InternetReachabilityVerifier checks the connection (a closed port here by default, so it fails fast).
		public static string CheckUrl
		{
			get { return Get("GAME_CHECK_URL", "http://127.0.0.1:9/"); }
		}

		// SystemModule's download URLs (config tables).
		public static string DownloadUrl
		{
			get { return Get("GAME_DOWNLOAD_URL", "http://127.0.0.1:9/"); }
		}

		// The config set-ups' download flags: off unless GAME_CONFIG_DOWNLOAD is 1.
		public static bool DownloadConfigs
		{
			get { return Get("GAME_CONFIG_DOWNLOAD", "0") == "1"; }
		}

		// The game's debug-log switches (DebugLog_<type> in PlayerPrefs, as the debug screen sets them) that the
		// program turns on, so its log shows each start-up step: GAME_DEBUG_LOG, a comma list of DebugType names.
		public static string[] DebugLogTypes
		{
			get { return Get("GAME_DEBUG_LOG", "System,Serialization,Game").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries); }
		}

		static string Get(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}
	}
}
