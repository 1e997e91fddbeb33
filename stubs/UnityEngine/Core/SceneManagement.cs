// Stand-in for Unity's engine (UnityEngine.SceneManagement): a scene is what the host registered under that name with EngineHost.RegisterScene.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	internal sealed class SceneData
	{
		static int nextHandle;
		internal readonly string name;
		internal readonly int buildIndex;
		internal readonly int handle;

		internal SceneData(string name, int buildIndex)
		{
			this.name = name;
			this.buildIndex = buildIndex;
			handle = ++nextHandle;
		}
	}

	public struct Scene
	{
		readonly SceneData data;

		internal Scene(SceneData data)
		{
			this.data = data;
		}

		public string name
		{
			get { return data == null ? null : data.name; }
		}

		public int buildIndex
		{
			get { return data == null ? -1 : data.buildIndex; }
		}

		public int handle
		{
			get { return data == null ? 0 : data.handle; }
		}

		public bool IsValid()
		{
			return data != null;
		}

		public static bool operator ==(Scene a, Scene b)
		{
			return a.data == b.data;
		}

		public static bool operator !=(Scene a, Scene b)
		{
			return a.data != b.data;
		}

		public override bool Equals(object other)
		{
			return other is Scene && ((Scene)other).data == data;
		}

		public override int GetHashCode()
		{
			return handle;
		}
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		/// <summary>
		/// Nothing in this class raises sceneUnloaded, and C# lets only the declaring class raise
		/// it, so its handlers never run, while Unity calls them when a scene is unloaded.
		/// </summary>
		public static event UnityAction<Scene> sceneUnloaded;

		internal static void ClearEvents()
		{
			sceneLoaded = null;
			sceneUnloaded = null;
		}

		internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			if (sceneLoaded != null)
			{
				foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
				{
					try
					{
						handler(scene, mode);
					}
					catch (System.Exception e)
					{
						EngineHost.ReportException(e);
					}
				}
			}
		}

		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData s in EngineHost.loadedScenes)
			{
				if (s.name == name)
				{
					return new Scene(s);
				}
			}
			return new Scene(null);
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			EngineHost.LoadSceneNow(sceneName, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		// Unity answers null for a scene that is not in the build.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!EngineHost.HasScene(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			EngineHost.AddOperation(op, () => EngineHost.LoadSceneNow(sceneName, mode));
			return op;
		}
	}
}
