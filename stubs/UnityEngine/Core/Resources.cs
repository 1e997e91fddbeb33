// Stand-in for Unity's engine (UnityEngine.Resources, TextAsset): text from files under <program>/Resources/, prefabs the host registered, blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			data = new UTF8Encoding(false).GetBytes(text ?? "");
		}

		internal TextAsset(byte[] bytes)
		{
			data = bytes;
		}

		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public override string ToString()
		{
			return text;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void ClearCache()
		{
			cache.Clear();
		}

		static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		// A prefab when the host registered one; a TextAsset when a file has that name; art is a blank placeholder; else null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab = EngineHost.GetPrefab(path);
			if (prefab != null)
			{
				if (systemTypeInstance.IsInstanceOfType(prefab))
				{
					return prefab;
				}
				if (typeof(Component).IsAssignableFrom(systemTypeInstance))
				{
					return prefab.GetComponent(systemTypeInstance);
				}
			}
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
			{
				return LoadText(path);
			}
			if (typeof(GameObject).IsAssignableFrom(systemTypeInstance) || typeof(Component).IsAssignableFrom(systemTypeInstance) || systemTypeInstance.IsAbstract)
			{
				return null;
			}
			// Any other concrete type, such as a texture, gets a blank object even when no asset
			// exists at that path, while Unity returns null for a path it can't find.
			string key = systemTypeInstance.FullName + ":" + path;
			Object placeholder;
			if (!cache.TryGetValue(key, out placeholder) || placeholder == null)
			{
				placeholder = CreatePlaceholder(systemTypeInstance);
				placeholder.name = Path.GetFileName(path);
				cache[key] = placeholder;
			}
			return placeholder;
		}

		static TextAsset LoadText(string path)
		{
			string full = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
			string dir = Path.GetDirectoryName(full);
			string fileName = Path.GetFileName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			List<string> matches = new List<string>();
			foreach (string file in Directory.GetFiles(dir))
			{
				// Any extension but .meta counts here, so an image or binary file loads as a
				// TextAsset of its raw bytes, while Unity only makes TextAssets from text-type
				// files such as .txt, .json or .bytes.
				if (Path.GetFileNameWithoutExtension(file) == fileName && !file.EndsWith(".meta"))
				{
					matches.Add(file);
				}
			}
			if (matches.Count == 0)
			{
				return null;
			}
			matches.Sort(StringComparer.Ordinal);
			TextAsset asset = new TextAsset(File.ReadAllBytes(matches[0]));
			asset.name = fileName;
			return asset;
		}

		internal static Object CreatePlaceholder(Type type)
		{
			if (type.GetConstructor(Type.EmptyTypes) != null)
			{
				return (Object)Activator.CreateInstance(type);
			}
			Object o = (Object)RuntimeHelpers.GetUninitializedObject(type);
			o.NewInstanceId();
			return o;
		}

		public static ResourceRequest LoadAsync(string path)
		{
			return LoadAsync(path, typeof(Object));
		}

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest request = new ResourceRequest();
			request.loaded = Load(path, type);
			EngineHost.AddOperation(request, null);
			return request;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.AddOperation(op, null);
			return op;
		}
	}
}
