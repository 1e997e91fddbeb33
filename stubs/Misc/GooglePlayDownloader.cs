// Stand-in for the Google Play expansion-file downloader plugin (global GooglePlayDownloader): nothing is downloaded; the main expansion file is looked for in a folder under Application.persistentDataPath.
using System.IO;
using UnityEngine;

public class GooglePlayDownloader
{
	public static bool RunningOnAndroid()
	{
		return true;
	}

	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	// The main expansion file is the one named main.<version>.<package>.obb; null when there is none.
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (!Directory.Exists(expansionFilePath))
		{
			return null;
		}
		string[] files = Directory.GetFiles(expansionFilePath, "main.*.obb");
		if (files.Length == 0)
		{
			return null;
		}
		System.Array.Sort(files, System.StringComparer.Ordinal);
		return files[0];
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader (stand-in): the expansion file is not downloaded; place main.<version>.<package>.obb in " + GetExpansionFilePath());
	}
}
