/*
 * Serializable snapshot of a UI atlas's sprite list, alpha mode, name and pixel size, together
 * with the time the snapshot was taken. That time is kept as two int fields holding the low and
 * high 32 bits of DateTime ticks. CreateTimeStamp packs and unpacks them, and AtlasManager passes
 * the result on when importing the texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DynamicAtlas : MonoBehaviour 
{
	public List<UISpriteData> spriteList;
	public bool premultipliedAlpha;
	public string atlasName;
	public float pixelSize;

	/// <summary>
	/// Together these hold a 64-bit tick count split into two 32-bit halves.
	/// </summary>
	public int creationTimeStampLow = 0;
	public int creationTimeStampHigh = 0; 

	public DateTime CreateTimeStamp
	{
		
		get
		{
			return new DateTime(ToInt64(creationTimeStampLow,creationTimeStampHigh));
		}
		set
		{
			ToInt32(value.Ticks,out creationTimeStampLow, out creationTimeStampHigh);
		}
	}

	public void SetAtlasData(UIAtlas setAtlas)
	{
		if(setAtlas != null)
		{
			spriteList = setAtlas.spriteList;
			premultipliedAlpha = setAtlas.premultipliedAlpha;
			atlasName = setAtlas.name;
			pixelSize = setAtlas.pixelSize;
			setAtlas = null;
			// Stamping with the current time gives every SetAtlasData call a new stamp.
			CreateTimeStamp = System.DateTime.Now;
		}
	}
	// Encodes into two integers (32 bit) representing an ulong (64 bit)
	private long ToInt64(int low, int high) {
		UInt32 niceHigh = unchecked((UInt32)high);
		UInt32 niceLow = unchecked((UInt32)low);
		// Example: high 1 and low 5 give 0x100000005; low goes through UInt32 first so a negative
		// int cannot sign-extend into the high half.
		UInt64 key = ((UInt64)niceHigh) << 32;
		key = key | niceLow;
		return (Int64)key;
	}
	
	// Decodes one 64 bit integer (representing an ulong) into two integers (32 bit)
	private void ToInt32(Int64 key, out int low, out int high) {
		UInt64 bigKey = (UInt64)key;
		UInt32 ulow = (UInt32)(bigKey & (UInt64)UInt32.MaxValue); 
		// The high half is shifted down before masking, so each half fits in 32 bits before the
		// unchecked cast back to int.
		UInt32 uhigh = (UInt32) (bigKey >> 32 & (UInt64)UInt32.MaxValue); 
		high = unchecked((int)uhigh);
		low  = unchecked((int)ulow);
	}
}
