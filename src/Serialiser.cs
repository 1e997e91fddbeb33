/*
 * Stores and reads typed values by key name, with every method branching on the mode field.
 * Scalars go straight to PlayerPrefs and arrays through PlayerPrefsX. DateTime values are built on
 * the string methods, and Dictionary<int,int> values on the int-array methods. Each getter returns
 * whether the key was present and assigns its out value even when it returns false.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Typed reads and writes keyed by variable name. Only Mode.LocalPlayerPrefs touches PlayerPrefs; any other
/// mode logs a warning, stores nothing and reads back defaults.
/// </summary>
public class Serialiser {
	
	public Serialiser(object user)
	{    		
	}

	Mode mode;
	public Mode Mode
	{
		get
		{
			return mode;
		}
	}

	object parseUser;

	public void SetInt(string variableName, int value)
	{
		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			//set locally
			PlayerPrefs.SetInt(variableName, value);
			break;
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}
	}
	
	/// <summary>
	/// Unlike the other getters, this checks HasKey before reading, so a missing key yields
	/// defaultVal rather than PlayerPrefs' own fallback.
	/// </summary>
	public bool GetInt(string variableName, out int val, int defaultVal = 0)
	{	

		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			if (PlayerPrefs.HasKey(variableName))
			{
				val = PlayerPrefs.GetInt(variableName);
				return true;
			}
			break;
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}

		val = defaultVal;
		return false;
	}

	public void SetString(string variableName, string value)
	{
		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			//set locally
			PlayerPrefs.SetString(variableName, value);
			break;
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}
	}
	
	public bool GetString(string variableName, out string val)
	{
		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			// Reads before the presence check, so val holds PlayerPrefs' fallback when the key is
			// missing; the return value is the reliable signal.
			val = PlayerPrefs.GetString(variableName);
			return PlayerPrefs.HasKey(variableName);
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}

		val = string.Empty;
		return false;
	}

	public void SetDateTime(string varName, System.DateTime dateTime)
	{
		// Ticks are stored as a decimal string because they exceed the int range PlayerPrefs
		// holds; the DateTimeKind is not kept, so a saved UTC time reads back with Kind
		// Unspecified.
		SetString(varName, dateTime.Ticks.ToString());
	}

	public bool GetDateTime(string varName, out System.DateTime dateTime)
	{
		string ticks;
		long value = 0;
		// If the key is missing, TryParse never runs and value stays 0; a stored string that does
		// not parse also leaves 0. Either way dateTime becomes new DateTime(0) and the result is
		// false.
		bool found = GetString(varName, out ticks) && long.TryParse(ticks, out value);
		dateTime = new System.DateTime(value);
		return found;
	}

	public void SetFloat(string variableName, float value)
	{
		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			//set locally
			PlayerPrefs.SetFloat(variableName, value);
			break;
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}
	}
	
	public bool GetFloat(string variableName, out float val)
	{
		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			val = PlayerPrefs.GetFloat(variableName);
			return PlayerPrefs.HasKey(variableName);
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}

		val = 0f;
		return false;
	}
	
	public void SetBool(string variableName, bool value)
	{		
		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			//set locally
			PlayerPrefs.SetInt(variableName, value ? 1 : 0);
			break;
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}
	}
	
	public bool GetBool(string variableName, out bool val)
	{
		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			int intVal = PlayerPrefs.GetInt(variableName);
			// Any nonzero int reads as true, including values written through SetInt.
			val = intVal != 0 ? true : false;

			return PlayerPrefs.HasKey(variableName);
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}

		val = false;
		return false;
	}
	
	public void SetIntArray(string variableName, int[] value)
	{		
		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			//set locally
			PlayerPrefsX.SetIntArray(variableName, value);
			break;
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}
	}
	
	public bool GetIntArray(string variableName, out int[] val)
	{
		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			val = PlayerPrefsX.GetIntArray(variableName);
			return PlayerPrefs.HasKey(variableName);
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}

		val = null;
		return false;
	}
	
	/// <summary>
	/// Expects the flat key, value layout written by SetIntDictionary: [3, 10, 7, 2] becomes {3:
	/// 10, 7: 2}. An empty, missing or odd-length array returns false with an empty dictionary, and
	/// a repeated key makes Dictionary.Add throw.
	/// </summary>
	public bool GetIntDictionary(string variableName, out Dictionary<int, int> dictionary)
	{
		dictionary = new Dictionary<int, int>();
		
		int[] storedArray;
		if (GetIntArray(variableName, out storedArray) &&
		    storedArray.Length > 0 &&
		    ((storedArray.Length & 1) == 0))
		{
			for (int i = 0 ; i < storedArray.Length ; i+=2)
			{
				dictionary.Add(storedArray[i + 0], storedArray[i + 1]);
			}
			
			return true;
		}
		
		return false;
	}
	
	public void SetIntDictionary(string variableName, Dictionary<int, int> dictionary)
	{
		// An empty dictionary removes whatever was stored under this name, which reads back as an
		// empty dictionary.
		if (dictionary.Count > 0)
		{
			// Two slots per entry; pairs follow dictionary enumeration order, which the reader
			// does not depend on.
			int[] intArray = new int[dictionary.Count * 2];
			
			int count = 0;
			
			foreach (KeyValuePair<int, int> kvp in dictionary)
			{
				intArray[count++] = kvp.Key;
				intArray[count++] = kvp.Value;
			}
			
			SetIntArray(variableName, intArray);
		}
		else if (mode == Mode.LocalPlayerPrefs)
		{
			PlayerPrefs.DeleteKey(variableName);
		}
	}
	

	public void SetStringArray(string variableName, string[] value)
	{		
		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			//set locally
			PlayerPrefsX.SetStringArray(variableName, value);
			break;
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}
	}
	
	public bool GetStringArray(string variableName, out string[] val)
	{
		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			val = PlayerPrefsX.GetStringArray(variableName);
			return PlayerPrefs.HasKey(variableName);
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}

		val = null;
		return false;
	}
	
	public void SetFloatArray(string variableName, float[] value)
	{		
		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			//set locally
			PlayerPrefsX.SetFloatArray(variableName, value);
			break;
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}
	}
	
	public bool GetFloatArray(string variableName, out float[] val)
	{
		switch(mode)
		{
		case Mode.LocalPlayerPrefs:
		{
			val = PlayerPrefsX.GetFloatArray(variableName);
			return PlayerPrefs.HasKey(variableName);
		}
		default:
		{
			Debug.LogWarning("Unhandled serialiser mode");
			break;
		}
		}

		val = null;
		return false;
	}
}
