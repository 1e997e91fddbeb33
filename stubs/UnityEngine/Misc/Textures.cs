// Stand-in for Unity's engine (textures, render textures, Graphics, ImageConversion): textures keep real pixel buffers; PNG is encoded and decoded for real; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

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

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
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

		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public int anisoLevel = 1;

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
		public bool alphaIsTransparency;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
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

		public bool isReadable
		{
			get { return true; }
		}

		public static Texture2D whiteTexture
		{
			get
			{
				Texture2D t = new Texture2D(4, 4);
				t.SetPixels(Filled(16, Color.white));
				return t;
			}
		}

		public static Texture2D blackTexture
		{
			get
			{
				Texture2D t = new Texture2D(4, 4);
				t.SetPixels(Filled(16, Color.black));
				return t;
			}
		}

		static Color[] Filled(int count, Color c)
		{
			Color[] a = new Color[count];
			for (int i = 0; i < count; i++)
			{
				a[i] = c;
			}
			return a;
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

		public Color GetPixelBilinear(float u, float v)
		{
			return GetPixel((int)Math.Floor(u * widthValue), (int)Math.Floor(v * heightValue));
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < widthValue && y < heightValue)
			{
				Buffer[y * widthValue + x] = color;
			}
		}

		public Color[] GetPixels()
		{
			return (Color[])Buffer.Clone();
		}

		public Color[] GetPixels(int miplevel)
		{
			return GetPixels();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					result[j * blockWidth + i] = Buffer[(y + j) * widthValue + x + i];
				}
			}
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, widthValue, heightValue, colors);
		}

		public void SetPixels(Color[] colors, int miplevel)
		{
			SetPixels(colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					Buffer[(y + j) * widthValue + x + i] = colors[j * blockWidth + i];
				}
			}
		}

		public Color32[] GetPixels32()
		{
			Color[] b = Buffer;
			Color32[] result = new Color32[b.Length];
			for (int i = 0; i < b.Length; i++)
			{
				result[i] = b[i];
			}
			return result;
		}

		public void SetPixels32(Color32[] colors)
		{
			Color[] b = Buffer;
			for (int i = 0; i < b.Length && i < colors.Length; i++)
			{
				b[i] = colors[i];
			}
		}

		public void Apply()
		{
		}

		// On Android the texture becomes ETC-compressed; the pixels are kept as they are.
		public void Compress(bool highQuality)
		{
			bool alpha = format == TextureFormat.RGBA32 || format == TextureFormat.ARGB32 || format == TextureFormat.BGRA32 || format == TextureFormat.ARGB4444 || format == TextureFormat.RGBA4444 || format == TextureFormat.Alpha8;
			format = alpha ? TextureFormat.ETC2_RGBA8 : TextureFormat.ETC_RGB4;
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		public bool Resize(int width, int height)
		{
			Allocate(width, height);
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			this.format = format;
			Allocate(width, height);
			return true;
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
		public bool useMipMap;
		public int antiAliasing = 1;

		bool created;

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

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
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

		public bool Create()
		{
			created = true;
			return true;
		}

		public void Release()
		{
			created = false;
		}

		public bool IsCreated()
		{
			return created;
		}

		public void DiscardContents()
		{
		}
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
		}

		public static void Blit(Texture source, Material mat)
		{
		}
	}

	public static class ImageConversion
	{
		static readonly byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

		// A real PNG (8-bit RGBA, rows top to bottom as PNG stores them).
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			int w = tex.width;
			int h = tex.height;
			byte[] raw = new byte[(w * 4 + 1) * h];
			int p = 0;
			for (int row = 0; row < h; row++)
			{
				raw[p++] = 0;
				int y = h - 1 - row;
				for (int x = 0; x < w; x++)
				{
					Color32 c = tex.GetPixel(x, y);
					raw[p++] = c.r;
					raw[p++] = c.g;
					raw[p++] = c.b;
					raw[p++] = c.a;
				}
			}
			MemoryStream output = new MemoryStream();
			output.Write(signature, 0, signature.Length);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, w);
			WriteBigEndian(header, 4, h);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(output, "IHDR", header);
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
			{
				z.Write(raw, 0, raw.Length);
			}
			WriteChunk(output, "IDAT", packed.ToArray());
			WriteChunk(output, "IEND", new byte[0]);
			return output.ToArray();
		}

		// The stand-in writes JPG requests as PNG data too: a real image, only not JPEG-compressed.
		public static byte[] EncodeToJPG(this Texture2D tex, int quality)
		{
			return EncodeToPNG(tex);
		}

		public static byte[] EncodeToJPG(this Texture2D tex)
		{
			return EncodeToPNG(tex);
		}

		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			return LoadImage(tex, data, false);
		}

		// PNG (8-bit, not interlaced) is decoded; other PNGs and JPEGs give a blank image of their size.
		public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
		{
			if (data == null)
			{
				return false;
			}
			if (IsPng(data))
			{
				return LoadPng(tex, data);
			}
			int w;
			int h;
			if (JpegSize(data, out w, out h))
			{
				tex.Replace(w, h, Blank(w * h));
				return true;
			}
			return false;
		}

		static Color[] Blank(int count)
		{
			Color[] a = new Color[count];
			for (int i = 0; i < count; i++)
			{
				a[i] = Color.white;
			}
			return a;
		}

		static bool IsPng(byte[] data)
		{
			if (data.Length < 8)
			{
				return false;
			}
			for (int i = 0; i < 8; i++)
			{
				if (data[i] != signature[i])
				{
					return false;
				}
			}
			return true;
		}

		static bool LoadPng(Texture2D tex, byte[] data)
		{
			int w = 0;
			int h = 0;
			int bitDepth = 0;
			int colorType = 0;
			int interlace = 0;
			byte[] palette = null;
			byte[] transparency = null;
			MemoryStream idat = new MemoryStream();
			int pos = 8;
			while (pos + 8 <= data.Length)
			{
				int length = ReadBigEndian(data, pos);
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				int start = pos + 8;
				if (length < 0 || start + length > data.Length)
				{
					return false;
				}
				if (type == "IHDR")
				{
					w = ReadBigEndian(data, start);
					h = ReadBigEndian(data, start + 4);
					bitDepth = data[start + 8];
					colorType = data[start + 9];
					interlace = data[start + 12];
				}
				else if (type == "PLTE")
				{
					palette = new byte[length];
					Array.Copy(data, start, palette, 0, length);
				}
				else if (type == "tRNS")
				{
					transparency = new byte[length];
					Array.Copy(data, start, transparency, 0, length);
				}
				else if (type == "IDAT")
				{
					idat.Write(data, start, length);
				}
				else if (type == "IEND")
				{
					break;
				}
				pos = start + length + 4;
			}
			if (w <= 0 || h <= 0)
			{
				return false;
			}
			int channels;
			switch (colorType)
			{
				case 0: channels = 1; break;
				case 2: channels = 3; break;
				case 3: channels = 1; break;
				case 4: channels = 2; break;
				case 6: channels = 4; break;
				default: return false;
			}
			if (bitDepth != 8 || interlace != 0 || (colorType == 3 && palette == null))
			{
				tex.Replace(w, h, Blank(w * h));
				return true;
			}
			byte[] raw;
			try
			{
				MemoryStream unpacked = new MemoryStream();
				idat.Position = 0;
				using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
				{
					z.CopyTo(unpacked);
				}
				raw = unpacked.ToArray();
			}
			catch (InvalidDataException)
			{
				return false;
			}
			int stride = w * channels;
			if (raw.Length < (stride + 1) * h)
			{
				return false;
			}
			byte[] prev = new byte[stride];
			byte[] cur = new byte[stride];
			Color[] colors = new Color[w * h];
			for (int row = 0; row < h; row++)
			{
				int filter = raw[row * (stride + 1)];
				Array.Copy(raw, row * (stride + 1) + 1, cur, 0, stride);
				Unfilter(filter, cur, prev, channels);
				int y = h - 1 - row;
				for (int x = 0; x < w; x++)
				{
					int i = x * channels;
					byte r, g, b, a = 255;
					switch (colorType)
					{
						case 0:
							r = g = b = cur[i];
							break;
						case 2:
							r = cur[i];
							g = cur[i + 1];
							b = cur[i + 2];
							break;
						case 3:
							int k = cur[i];
							r = palette[k * 3];
							g = palette[k * 3 + 1];
							b = palette[k * 3 + 2];
							if (transparency != null && k < transparency.Length)
							{
								a = transparency[k];
							}
							break;
						case 4:
							r = g = b = cur[i];
							a = cur[i + 1];
							break;
						default:
							r = cur[i];
							g = cur[i + 1];
							b = cur[i + 2];
							a = cur[i + 3];
							break;
					}
					colors[y * w + x] = new Color32(r, g, b, a);
				}
				byte[] swap = prev;
				prev = cur;
				cur = swap;
			}
			tex.Replace(w, h, colors);
			return true;
		}

		static void Unfilter(int filter, byte[] cur, byte[] prev, int bpp)
		{
			for (int i = 0; i < cur.Length; i++)
			{
				int left = i >= bpp ? cur[i - bpp] : 0;
				int up = prev[i];
				int upLeft = i >= bpp ? prev[i - bpp] : 0;
				int add;
				switch (filter)
				{
					case 1: add = left; break;
					case 2: add = up; break;
					case 3: add = (left + up) / 2; break;
					case 4: add = Paeth(left, up, upLeft); break;
					default: add = 0; break;
				}
				cur[i] = (byte)(cur[i] + add);
			}
		}

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c;
			int pa = Math.Abs(p - a);
			int pb = Math.Abs(p - b);
			int pc = Math.Abs(p - c);
			if (pa <= pb && pa <= pc)
			{
				return a;
			}
			return pb <= pc ? b : c;
		}

		static bool JpegSize(byte[] data, out int w, out int h)
		{
			w = 0;
			h = 0;
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
			{
				return false;
			}
			int pos = 2;
			while (pos + 9 < data.Length)
			{
				if (data[pos] != 0xFF)
				{
					return false;
				}
				int marker = data[pos + 1];
				int length = (data[pos + 2] << 8) | data[pos + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					h = (data[pos + 5] << 8) | data[pos + 6];
					w = (data[pos + 7] << 8) | data[pos + 8];
					return w > 0 && h > 0;
				}
				pos += 2 + length;
			}
			return false;
		}

		static void WriteChunk(Stream output, string type, byte[] body)
		{
			byte[] lengthBytes = new byte[4];
			WriteBigEndian(lengthBytes, 0, body.Length);
			output.Write(lengthBytes, 0, 4);
			byte[] typed = new byte[4 + body.Length];
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, typed, 0);
			Array.Copy(body, 0, typed, 4, body.Length);
			output.Write(typed, 0, typed.Length);
			byte[] crc = new byte[4];
			WriteBigEndian(crc, 0, unchecked((int)Crc32.Compute(typed)));
			output.Write(crc, 0, 4);
		}

		static void WriteBigEndian(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static int ReadBigEndian(byte[] buffer, int offset)
		{
			return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
		}
	}

	static class Crc32
	{
		public static uint Compute(byte[] bytes)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in bytes)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			return ~crc;
		}
	}
}
