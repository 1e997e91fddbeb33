// Stand-in for Unity's engine (UnityEngine.Application): an Android device; Quit/CancelQuit drive EngineHost.HasQuit, OpenURL is only recorded.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42,
		Hungarian = 18
	}

	public static class Application
	{
		static string dataDirOverride;

		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// This starts as local network and changes only when set, unlike Unity, which reports the
		/// device's actual connection.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		internal static void ResetState(string dataDir)
		{
			dataDirOverride = dataDir;
			runInBackground = false;
			targetFrameRate = -1;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public static string persistentDataPath
		{
			get
			{
				string dir = dataDirOverride;
				if (dir == null)
				{
					dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				}
				if (string.IsNullOrEmpty(dir))
				{
					dir = Path.Combine(AppContext.BaseDirectory, "GameData");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get { return EngineHost.Language; }
		}

		public static void Quit()
		{
			EngineHost.Quit();
		}

		public static void CancelQuit()
		{
			EngineHost.CancelQuit();
		}

		public static void OpenURL(string url)
		{
			// Unity has the system open the address; here it is only logged and recorded in
			// EngineHost.OpenedUrls.
			Debug.Log("Application.OpenURL: " + url);
			EngineHost.OpenedUrls.Add(url);
		}
	}
}
