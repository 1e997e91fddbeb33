using UnityEngine;
using WelteTix;
using System;
using System.Collections;
using System.IO;

public class ImportTexture : AutoCreateSingleton<ImportTexture> 
{
	private bool compress = false;

	public static ImportTexture Instance
	{
		get { return (ImportTexture)mInstance; }
		set { mInstance = (ImportTexture)value; }
	}

	/// <summary>
	/// retrieves a filepath for the names texture
	/// </summary>
	/// <param name="textureName"> The name of the texture to retrieve the cached file path for</param>
	/// <returns>filepath string</returns>
	private string GetCacheFilePath(string textureName)
	{
		// Creates the cache folder on first use, so callers need not.
		string cacheDir = SystemUtility.CacheFolder + "/CachedTextures/";
		
		// Create the right cache directory if it doesn't exist already.
		if (!(Directory.Exists(cacheDir))) Directory.CreateDirectory(cacheDir);
				
		// Return full path to the cached file
		return cacheDir + "/" + textureName + ".png";
	}
	
	/// <summary>
	/// Import the texture with the given name. 
	/// </summary>
	/// <param name="textureName">Name of the texture.</param>
	/// <param name="cacheTimeStamp">time stamp identifying the texture in the cache</param>
	/// <param name="mat">the texture will be assigned to this material</param>
	/// <returns></returns>
	public IEnumerator Import(string textureName,DateTime cacheTimeStamp,Material mat)
	{
		// First try loading from Resources folder
		yield return StartCoroutine(LoadFromResources(textureName,mat));
		
		// If we succeeded, we don't need to cache anything
		if (mat.mainTexture != null ) {
			DebugLog.Info("Texture loaded from Resources: " + textureName, DebugType.System );
			yield break;
		}
		
		// Then try loading from a cache on the device
		yield return StartCoroutine(LoadFromCache(textureName,cacheTimeStamp,mat));
		
		// If we succeeded, we don't need to cache anything
		if (mat.mainTexture != null ) {
			DebugLog.Info("Texture loaded from cache: " + textureName, DebugType.System );
			yield break;
		}
			
		// Last resort: build the texture from the separate RGB and alpha textures. This is reached
		// only when Resources has no texture and the cache is stale or missing.
		mat.mainTexture = Combine(LoadRGB(textureName), LoadAlpha(textureName));		// load and combine the textures	
		mat.mainTexture.name = textureName;
		
		// Saving and then reloading swaps the readable combined texture for a non-readable one
		// loaded from the PNG. If saving fails, the combined texture stays on the material.
		if (SaveToCache((Texture2D) mat.mainTexture, cacheTimeStamp))
		{
			yield return StartCoroutine(LoadFromCache(textureName,cacheTimeStamp,mat));
		}
		else {
			DebugLog.Info("Texture failed to save cache: " + textureName, DebugType.System );
		}
		
        if( compress )
		{
			Texture2D atlasTexture = mat.mainTexture as Texture2D;
			var before = atlasTexture.format;
			atlasTexture.Compress(true);
			DebugLog.Info("ImportAtlas: "+textureName+" Format before compress: "+before +" Format after compress: "+atlasTexture.format+" W:"+atlasTexture.width+" H:"+atlasTexture.height,DebugType.System);
		}
	}
	
	/// <summary>
	/// loads a texture from the Resources folder
	/// </summary>
	/// <param name="textureName">Name of the texture to be loaded</param>
	/// <param name="mat">Mat.</param>
	private IEnumerator LoadFromResources(string textureName, Material mat)
	{
		// Try to load it from the resources folder
		var fileName = ResourceVariables.AtlasResourceFolder + textureName ;
		// Leaves mainTexture null when the asset is absent; Import treats null as the signal to
		// try the next source.
		mat.mainTexture = Resources.Load(fileName, typeof(Texture2D)) as Texture2D;
		
		if( mat.mainTexture == null )
		{
			DebugLog.Info("LoadFromResources: File did not exist: " + fileName, DebugType.System );
		}
		
		yield break;
	}
	
	/// <summary>
	/// attempts to load the texture from Cache folder with the passed in dateTimeStamps, if the cached texture doesn't match or doesn't exist the texture passed in will be assigned null
	/// </summary>
	/// <param name="textureName">name of texture to load from cache</param>
	/// <param name="dateTimeStamp">dateTimeStamp associated with the texture cached</param>
	/// <param name="mat">the texture will be put into this material</param>
	private IEnumerator LoadFromCache(string textureName, System.DateTime dateTimeStamp, Material mat)
	{
		DebugLog.Info("ImportTexture: Load from Cache: " + textureName + " " + dateTimeStamp.ToString(), DebugType.System );

		DateTime cachedTextureTimeStamp;
		// This key must match the one SaveToCache writes. A missing or different stamp means the
		// atlas data changed, so the cached file is ignored.
		bool hasTimeStamp = PlayerPrefsX.GetDateTime("CacheTimeStamp:" + textureName, out cachedTextureTimeStamp);
		if (!hasTimeStamp || (cachedTextureTimeStamp != dateTimeStamp))
		{
			DebugLog.Info("ImportTexture: Load from Cache: " + textureName + " invalid time stamp, force rebuild", DebugType.System );
			// Clear the texture so that a new cache file is created
			mat.mainTexture = null;
			yield break;
		}
		
		string cachedFilePath = GetCacheFilePath(textureName);
		// If the stamp matches but the file is gone, mainTexture is left unchanged. After a
		// Resources miss it is null, so Import rebuilds.
		if (File.Exists(cachedFilePath))
		{
			WWW texLoader = new WWW("file://"+cachedFilePath);
			yield return texLoader;
			
			mat.mainTexture = texLoader.textureNonReadable; 
			mat.mainTexture.name = textureName;
			texLoader.Dispose();
		}
		else
		{
			DebugLog.Info("File did not exist" + cachedFilePath, DebugType.System );
		}
	}
	
	/// <summary>
	/// save the passed in texture to the cache folder and saves a time stamp in player prefs along side it
	/// </summary>
	/// <returns><c>true</c>, if to texture cache was saved, <c>false</c> otherwise.</returns>
	/// <param name="texture">Texture to save to cache.</param>
	/// <param name="cacheTimeStamp">the time stamp that identifies the cached texture as needing a cache rebuild if the UIAtlas setting have changed</param>
	private bool SaveToCache(Texture2D texture, DateTime cacheTimeStamp)
	{
		// The name keys both the PlayerPrefs stamp and the file name, so an unnamed texture cannot
		// be cached.
		if (string.IsNullOrEmpty(texture.name))
		{
			DebugLog.Error("ImportTexture:SaveToTexture: texture is missing a name", DebugType.System );
			return false;
		}

		// the time stamp for the texture is store in PlayerPrefs
		PlayerPrefsX.SetDateTime("CacheTimeStamp:" + texture.name, cacheTimeStamp);
		// The stamp is saved before the file is written. If the write then fails, the next load
		// finds the stamp but no file, and Import rebuilds.
		PlayerPrefs.Save();
		
		try
		{
			// Any exception, such as a full disk or a missing permission, makes this return false.
			File.WriteAllBytes(GetCacheFilePath(texture.name), texture.EncodeToPNG());
		}
		catch
		{
			DebugLog.Error("Exception thrown saving texture:" + GetCacheFilePath(texture.name) + " Check disk space/permissions", DebugType.System );
			return false;
		}

		return true;
	}

	
	/// <summary>
	/// Combine the specified texRGB and texA.
	/// </summary>
	/// <param name="texRGB">Tex rgb.</param>
	/// <param name="texA">Tex a.</param>
	private Texture2D Combine(Texture2D texRGB, Texture2D texA)
	{
		// A size mismatch is only logged; the loop still walks the RGB texture's size.
		if( texRGB.width != texA.width || texRGB.height != texA.height )
		{
			Debug.LogError("Texture dimensions don't match");
		}

		// ARGB32, no mipmaps, linear colour space.
		Texture2D resultTex = new Texture2D(texRGB.width, texRGB.height, TextureFormat.ARGB32, false, true);

		for (int y = 0; y < resultTex.height; y++)
		{
			for (int x = 0; x < resultTex.width; x++)
			{
				// Colour comes from the RGB texture and alpha from the alpha texture's alpha
				// channel. A 1024×1024 atlas means about a million GetPixel pairs, all on the main
				// thread.
				Color col = texRGB.GetPixel(x, y);
				col.a = texA.GetPixel(x, y).a;
	
				resultTex.SetPixel(x, y, col);
			}
		}
		// Without Apply, the SetPixel changes are not uploaded to the GPU.
		resultTex.Apply();
		
		return resultTex;
	}
		
	private Texture2D LoadAlpha(string name)
	{
		// The ".rgb" and ".a" text assets for a name must exist as a pair under this folder.
		string alphaPath = "CompressedAtlasTextures/" + name + ".a";
		return TextureUtility.LoadTextureFromTextAsset(alphaPath);	
	}   
	
	private Texture2D LoadRGB(string name)
	{
		string rgbPath = "CompressedAtlasTextures/" + name + ".rgb";  
		return TextureUtility.LoadTextureFromTextAsset(rgbPath);
	}
}
