// Working replacement for the PreciseLocale plugin (global PreciseLocale): the device region read from the current culture, "US" when it names none.
using System;
using System.Globalization;

public class PreciseLocale
{
	public static string GetRegion()
	{
		try
		{
			string name = CultureInfo.CurrentCulture.Name;
			if (!string.IsNullOrEmpty(name))
			{
				return new RegionInfo(name).TwoLetterISORegionName;
			}
		}
		catch (ArgumentException)
		{
		}
		return "US";
	}
}
