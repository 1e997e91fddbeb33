// Working replacement for the PlayerPrefsX helper (global PlayerPrefsX), written from the game's callers: arrays and dates kept as strings in PlayerPrefs under the key given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class PlayerPrefsX
{
	// Ints and floats are stored comma-separated; a missing key reads as an empty array.
	public static bool SetIntArray(string key, int[] intArray)
	{
		string[] parts = new string[intArray.Length];
		for (int i = 0; i < intArray.Length; i++)
		{
			parts[i] = intArray[i].ToString(CultureInfo.InvariantCulture);
		}
		PlayerPrefs.SetString(key, string.Join(",", parts));
		return true;
	}

	public static int[] GetIntArray(string key)
	{
		string[] parts = Split(key);
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		return values;
	}

	public static bool SetFloatArray(string key, float[] floatArray)
	{
		string[] parts = new string[floatArray.Length];
		for (int i = 0; i < floatArray.Length; i++)
		{
			parts[i] = floatArray[i].ToString("R", CultureInfo.InvariantCulture);
		}
		PlayerPrefs.SetString(key, string.Join(",", parts));
		return true;
	}

	public static float[] GetFloatArray(string key)
	{
		string[] parts = Split(key);
		float[] values = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		return values;
	}

	// Each string is stored as its length, a colon, then its text, so any character may appear in it.
	public static bool SetStringArray(string key, string[] stringArray)
	{
		StringBuilder builder = new StringBuilder();
		foreach (string value in stringArray)
		{
			string text = value ?? string.Empty;
			builder.Append(text.Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(text);
		}
		PlayerPrefs.SetString(key, builder.ToString());
		return true;
	}

	public static string[] GetStringArray(string key)
	{
		string stored = PlayerPrefs.GetString(key, string.Empty);
		List<string> values = new List<string>();
		int index = 0;
		while (index < stored.Length)
		{
			int colon = stored.IndexOf(':', index);
			int length = int.Parse(stored.Substring(index, colon - index), CultureInfo.InvariantCulture);
			values.Add(stored.Substring(colon + 1, length));
			index = colon + 1 + length;
		}
		return values.ToArray();
	}

	// A date is stored as DateTime.ToBinary, which keeps its ticks and kind.
	public static void SetDateTime(string key, DateTime value)
	{
		PlayerPrefs.SetString(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
	}

	public static bool GetDateTime(string key, out DateTime value)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			value = default(DateTime);
			return false;
		}
		value = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture));
		return true;
	}

	private static string[] Split(string key)
	{
		string stored = PlayerPrefs.GetString(key, string.Empty);
		return stored.Length == 0 ? new string[0] : stored.Split(',');
	}
}
