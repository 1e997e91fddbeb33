using UnityEngine;
using System.Collections.Generic;
using WelteTix;

/// <summary>
/// Picks the variant of a texture that suits the app's quality. Textures are built at standard
/// resolution; one shown large asks for highRes, and at HD quality it gets the "_HD" texture of the
/// same name from Resources (folder hdTextureFolder) when there is one. Results are cached, so
/// PreLoadTextures can load them ahead of time.
/// </summary>
public class LoadTextureUtility : AutoCreateSingleton<LoadTextureUtility>
{
	public static LoadTextureUtility Instance
	{
		get { return (LoadTextureUtility)mInstance; }
		set { mInstance = value; }
	}

	public const string hdTextureFolder = "Textures/HD/";

	private static AppQualitySettings.Quality quality = AppQualitySettings.Quality.Auto;

	private Dictionary<string, Texture> hdTextures = new Dictionary<string, Texture>();

	/// <summary>
	/// Drops every cached variant, so the next request loads for the new quality.
	/// </summary>
	public static void SetQuality(AppQualitySettings.Quality newQuality)
	{
		quality = newQuality;
		if (Instance != null)
		{
			Instance.hdTextures.Clear();
		}
	}

	public Texture GetBestTexture(Texture texture, bool highRes = false)
	{
		if (texture == null || !highRes)
		{
			return texture;
		}

		AppQualitySettings.Quality resolved = quality == AppQualitySettings.Quality.Auto ? AppQualitySettings.Auto : quality;
		if (resolved != AppQualitySettings.Quality.HD)
		{
			return texture;
		}

		Texture hdTexture;
		if (!hdTextures.TryGetValue(texture.name, out hdTexture))
		{
			hdTexture = Resources.Load(hdTextureFolder + texture.name + "_HD") as Texture;
			if (hdTexture != null)
			{
				DebugLog.Info("Loaded HD texture: " + texture.name, DebugType.System);
			}
			hdTextures.Add(texture.name, hdTexture);
		}

		return hdTexture != null ? hdTexture : texture;
	}
}
