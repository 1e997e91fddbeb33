/*
 * Builds a texture from image bytes stored as a Resources text asset. It tries the .jpg name
 * before the .png name and returns null when neither loads.
 */
using UnityEngine;

	public class TextureUtility
	{		
		public static Texture2D LoadTextureFromTextAsset(string name)
		{		
			TextAsset textAsset = LoadImageAsTextAsset(name);
			if (textAsset == null)
			{
				Debug.LogError("Couldn't find appropiate text asset resource: " + name);
				return null;
			}
			
			// The 4x4 size is only initial, because LoadImage resizes the texture to the decoded
			// image.
			Texture2D texture = new Texture2D(4, 4, TextureFormat.RGB24, false, /*linear rendering*/true);
			
			texture.LoadImage(textAsset.bytes);
			return texture;
		}
		
		private static TextAsset LoadImageAsTextAsset(string name)
		{
			string png = name + ".png";
			string jpg = name + ".jpg";
		
			// resources loader loads both PNG and JPG files

			TextAsset textAsset = Resources.Load(jpg) as TextAsset;
			if (textAsset == null)
			{
				textAsset = Resources.Load(png) as TextAsset;
			}
			return textAsset;
		}
	}
