// Stand-in for Unity's engine (textures, render textures, Graphics, ImageConversion): textures keep real pixel buffers; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		R16 = 9,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14,
		RGBAHalf = 17,
		RGBAFloat = 20,
		ETC_RGB4 = 34,
		ETC2_RGBA8 = 47
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Default = 7
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public class Texture : Object
	{
		protected int widthValue;
		protected int heightValue;

		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

		public virtual int width
		{
			get { return widthValue; }
			set { widthValue = value; }
		}

		public virtual int height
		{
			get { return heightValue; }
			set { heightValue = value; }
		}
	}

	public class Texture2D : Texture
	{
		[NonSerialized] Color[] pixels;

		public TextureFormat format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			// mipChain and linear are ignored: this stub keeps a single level of pixels and no
			// colour-space setting, while Unity uses them to build mipmaps and to choose linear or
			// sRGB sampling.
			name = "";
			format = textureFormat;
			Allocate(width, height);
		}

		public override int width
		{
			get { return widthValue; }
			set { throw new NotSupportedException("Texture2D width cannot be set"); }
		}

		public override int height
		{
			get { return heightValue; }
			set { throw new NotSupportedException("Texture2D height cannot be set"); }
		}

		Color[] Buffer
		{
			get
			{
				if (pixels == null || pixels.Length != widthValue * heightValue)
				{
					pixels = new Color[widthValue * heightValue];
				}
				return pixels;
			}
		}

		void Allocate(int w, int h)
		{
			widthValue = Math.Max(0, w);
			heightValue = Math.Max(0, h);
			pixels = new Color[widthValue * heightValue];
		}

		int Wrap(int v, int size)
		{
			if (wrapMode == TextureWrapMode.Repeat)
			{
				v %= size;
				return v < 0 ? v + size : v;
			}
			return v < 0 ? 0 : (v >= size ? size - 1 : v);
		}

		public Color GetPixel(int x, int y)
		{
			if (widthValue == 0 || heightValue == 0)
			{
				return Color.clear;
			}
			return Buffer[Wrap(y, heightValue) * widthValue + Wrap(x, widthValue)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < widthValue && y < heightValue)
			{
				Buffer[y * widthValue + x] = color;
			}
		}

		/// <summary>
		/// Empty, unlike Unity, where Apply uploads pixel changes to the GPU; here SetPixel already
		/// writes the same buffer that GetPixel reads.
		/// </summary>
		public void Apply()
		{
		}

		// On Android the texture becomes ETC-compressed; the pixels are kept as they are.
		public void Compress(bool highQuality)
		{
			bool alpha = format == TextureFormat.RGBA32 || format == TextureFormat.ARGB32 || format == TextureFormat.BGRA32 || format == TextureFormat.ARGB4444 || format == TextureFormat.RGBA4444 || format == TextureFormat.Alpha8;
			format = alpha ? TextureFormat.ETC2_RGBA8 : TextureFormat.ETC_RGB4;
		}

		// Nothing is ever drawn into a render target, so the pixels read back are clear.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = (int)source.width;
			int h = (int)source.height;
			for (int j = 0; j < h; j++)
			{
				for (int i = 0; i < w; i++)
				{
					SetPixel(destX + i, destY + j, Color.clear);
				}
			}
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			ReadPixels(source, destX, destY);
		}

		internal void Replace(int w, int h, Color[] colors)
		{
			widthValue = w;
			heightValue = h;
			pixels = colors;
		}
	}

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> pool = new List<RenderTexture>();

		public int depth;
		public RenderTextureFormat format = RenderTextureFormat.Default;

		public RenderTexture(int width, int height, int depth)
		{
			name = "";
			widthValue = width;
			heightValue = height;
			this.depth = depth;
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			name = "";
			widthValue = width;
			heightValue = height;
			this.depth = depth;
			this.format = format;
		}

		public static RenderTexture active { get; set; }

		internal static void ResetState()
		{
			active = null;
			pool.Clear();
		}

		public static RenderTexture GetTemporary(int width, int height)
		{
			return GetTemporary(width, height, 0, RenderTextureFormat.Default);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			for (int i = 0; i < pool.Count; i++)
			{
				RenderTexture t = pool[i];
				if (t.widthValue == width && t.heightValue == height && t.depth == depthBuffer && t.format == format)
				{
					pool.RemoveAt(i);
					return t;
				}
			}
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !pool.Contains(temp))
			{
				pool.Add(temp);
			}
		}
	}

	public static class Graphics
	{
		/// <summary>
		/// Both overloads are empty: unlike Unity, nothing is copied into dest and the material is
		/// ignored.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}

	// Nothing is drawn, so images need no real codec: an encoded texture is a plain stand-in format (a tag, the size
	// and the RGBA bytes) that LoadImage reads back; other data is not an image the stand-in knows.
	public static class ImageConversion
	{
		static readonly byte[] tag = System.Text.Encoding.ASCII.GetBytes("IMG0");

		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			int w = tex.width;
			int h = tex.height;
			byte[] data = new byte[12 + w * h * 4];
			Array.Copy(tag, data, 4);
			BitConverter.GetBytes(w).CopyTo(data, 4);
			BitConverter.GetBytes(h).CopyTo(data, 8);
			int p = 12;
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					Color32 c = tex.GetPixel(x, y);
					data[p++] = c.r;
					data[p++] = c.g;
					data[p++] = c.b;
					data[p++] = c.a;
				}
			}
			return data;
		}

		public static byte[] EncodeToJPG(this Texture2D tex, int quality)
		{
			return EncodeToPNG(tex);
		}

		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			return LoadImage(tex, data, false);
		}

		public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
		{
			// markNonReadable is ignored: unlike Unity, the pixels stay readable through GetPixel
			// after loading.
			if (data == null || data.Length < 12 || data[0] != tag[0] || data[1] != tag[1] || data[2] != tag[2] || data[3] != tag[3])
			{
				return false;
			}
			int w = BitConverter.ToInt32(data, 4);
			int h = BitConverter.ToInt32(data, 8);
			if (w <= 0 || h <= 0 || data.Length < 12 + w * h * 4)
			{
				return false;
			}
			Color[] colors = new Color[w * h];
			for (int i = 0; i < colors.Length; i++)
			{
				int p = 12 + i * 4;
				colors[i] = new Color32(data[p], data[p + 1], data[p + 2], data[p + 3]);
			}
			tex.Replace(w, h, colors);
			return true;
		}
	}
}
