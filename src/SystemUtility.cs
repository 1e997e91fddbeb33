using UnityEngine;
using System;
using System.Globalization;
using System.IO;

/// <summary>
/// Device helpers: the currency of the device's region, a per-install id, the cache folder and a
/// root (jailbreak) check.
/// </summary>
public static class SystemUtility
{
	private const string uniqueIDKey = "SystemUtility_UniqueID";

	// Where rooting tools put the su binary or the Superuser app.
	private static readonly string[] rootPaths =
	{
		"/system/app/Superuser.apk",
		"/system/app/SuperSU.apk",
		"/sbin/su",
		"/system/bin/su",
		"/system/xbin/su",
		"/system/sd/xbin/su",
		"/system/bin/failsafe/su",
		"/data/local/su",
		"/data/local/bin/su",
		"/data/local/xbin/su",
		"/su/bin/su",
		"/system/xbin/daemonsu",
	};

	/// <summary>
	/// ISO 4217 code of the currency of the device's region, e.g. "GBP".
	/// </summary>
	public static string GetCurrencyCode()
	{
		return RegionInfo.CurrentRegion.ISOCurrencySymbol;
	}

	/// <summary>
	/// An id made on first use and kept in PlayerPrefs, so it lasts as long as the install.
	/// </summary>
	public static string GetUniqueID()
	{
		string id = PlayerPrefs.GetString(uniqueIDKey, string.Empty);
		if (string.IsNullOrEmpty(id))
		{
			id = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(uniqueIDKey, id);
			PlayerPrefs.Save();
		}
		return id;
	}

	public static string CacheFolder
	{
		get { return Application.persistentDataPath; }
	}

	/// <summary>
	/// True when this device has a su binary or the Superuser app in any of the usual places.
	/// </summary>
	public static bool GetIsJailbroken()
	{
		foreach (string path in rootPaths)
		{
			if (File.Exists(path))
			{
				return true;
			}
		}
		return false;
	}
}
