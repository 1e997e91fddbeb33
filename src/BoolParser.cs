/*
 * Parses a loosely written yes/no string into a bool after trimming and lower-casing it, so " True
 * " becomes true.
 */
using UnityEngine;

public static class BoolParser
{
	public static bool TryParse(string valueString, out bool value)
	{
		value = false;
		
		if (string.IsNullOrEmpty(valueString)) 
		{
			return false;
		}
		
		valueString = valueString.Trim();
		valueString = valueString.ToLower();
		
		if (valueString == "true" || valueString == "t" || valueString == "1" || valueString == "yes" || valueString == "y")
		{
			value = true;
			return true;
		}
		
		if (valueString == "false" || valueString == "f" || valueString == "0" || valueString == "no" || valueString == "n")
		{
			value = false;
			return true;
		}
		
		// Anything else, such as "2" or "maybe", fails with value left false.
		return false;
	}
}
