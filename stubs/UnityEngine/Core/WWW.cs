// Stand-in for Unity's engine (UnityEngine.WWW): reads file:// paths at once and fetches http(s) for real in the background; error is set on failure as Unity does.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// LoadFromCacheOrDownload ignores version and caches nothing, unlike Unity, which keeps
	/// downloaded asset bundles in its cache by version.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly string urlField;
		volatile bool done;
		byte[] data;
		string errorField;

		public WWW(string url) : this(url, (byte[])null)
		{
		}

		public WWW(string url, byte[] postData)
		{
			urlField = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				ReadFile(url.Substring("file://".Length));
				return;
			}
			if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				errorField = "<url> malformed";
				done = true;
				return;
			}
			Task.Run(() => Fetch(postData));
		}

		void ReadFile(string path)
		{
			try
			{
				data = File.ReadAllBytes(Uri.UnescapeDataString(path));
			}
			catch (Exception)
			{
				errorField = "Couldn't open file " + path;
			}
			done = true;
		}

		async Task Fetch(byte[] postData)
		{
			try
			{
				HttpResponseMessage response;
				if (postData != null)
				{
					response = await client.PostAsync(urlField, new ByteArrayContent(postData)).ConfigureAwait(false);
				}
				else
				{
					response = await client.GetAsync(urlField).ConfigureAwait(false);
				}
				byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode)
				{
					errorField = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				data = body;
			}
			catch (Exception e)
			{
				errorField = e is TaskCanceledException ? "Request timeout" : "Cannot resolve destination host";
				Debug.LogWarning("WWW " + urlField + ": " + e.Message);
			}
			done = true;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public override bool keepWaiting
		{
			get { return !done; }
		}

		public string error
		{
			get { return done ? errorField : null; }
		}

		public byte[] bytes
		{
			get { return done && data != null ? data : new byte[0]; }
		}

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public Texture2D textureNonReadable
		{
			// This returns the same readable texture as texture, unlike Unity, whose
			// textureNonReadable cannot be read from script.
			get { return texture; }
		}

		public void Dispose()
		{
		}
	}
}
