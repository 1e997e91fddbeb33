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
		internal bool isLoaded;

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

		public string path
		{
			get { return data == null ? null : "Assets/Scenes/" + data.name + ".unity"; }
		}

		public int buildIndex
		{
			get { return data == null ? -1 : data.buildIndex; }
		}

		public bool isLoaded
		{
			get { return data != null && data.isLoaded; }
		}

		public int handle
		{
			get { return data == null ? 0 : data.handle; }
		}

		public int rootCount
		{
			get { return data == null ? 0 : EngineHost.RootsOfScene(data).Count; }
		}

		internal SceneData Data
		{
			get { return data; }
		}

		public bool IsValid()
		{
			return data != null;
		}

		public GameObject[] GetRootGameObjects()
		{
			return data == null ? new GameObject[0] : EngineHost.RootsOfScene(data).ToArray();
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
		public static event UnityAction<Scene> sceneUnloaded;

		public static int sceneCount
		{
			get { return EngineHost.loadedScenes.Count; }
		}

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

		internal static void RaiseSceneUnloaded(Scene scene)
		{
			if (sceneUnloaded != null)
			{
				sceneUnloaded(scene);
			}
		}

		public static Scene GetActiveScene()
		{
			return new Scene(EngineHost.activeScene);
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
			{
				return false;
			}
			EngineHost.activeScene = scene.Data;
			return true;
		}

		public static Scene GetSceneAt(int index)
		{
			return new Scene(EngineHost.loadedScenes[index]);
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

		public static void LoadScene(int sceneBuildIndex)
		{
			LoadScene(sceneBuildIndex, LoadSceneMode.Single);
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			string name = EngineHost.SceneNameAt(sceneBuildIndex);
			if (name == null)
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded.");
				return;
			}
			LoadScene(name, mode);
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

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			string name = EngineHost.SceneNameAt(sceneBuildIndex);
			return name == null ? null : LoadSceneAsync(name, mode);
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			return UnloadSceneAsync(GetSceneByName(sceneName));
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (!scene.isLoaded)
			{
				return null;
			}
			SceneData data = scene.Data;
			AsyncOperation op = new AsyncOperation();
			EngineHost.AddOperation(op, () => EngineHost.UnloadSceneNow(data));
			return op;
		}
	}
}
