// Stand-in only (not in Unity): the host's entry to the engine stand-in: reset, scenes, prefabs, input queue and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameSeconds = 1f / 30f;

		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<GameObject> assets = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
		internal static SceneData activeScene;
		internal static SceneData buildingScene;
		internal static readonly SceneData dontDestroyScene = new SceneData("DontDestroyOnLoad", -1);
		static int suspended;
		static bool cancelQuit;
		static bool listsDirty;

		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static bool HasQuit { get; private set; }

		public static int FrameCount
		{
			get { return Time.frameCount; }
		}

		public static SystemLanguage Language { get; set; } = SystemLanguage.English;

		internal static bool InEndOfFrame { get; private set; }

		internal static bool Suspended
		{
			get { return suspended > 0; }
		}

		internal static void SuspendMessages(bool on)
		{
			suspended += on ? 1 : -1;
		}

		sealed class InvokeEntry
		{
			public MonoBehaviour owner;
			public string methodName;
			public float due;
			public float rate;
			public bool cancelled;
		}

		static EngineHost()
		{
			StartUntitledScene();
		}

		static void StartUntitledScene()
		{
			loadedScenes.Clear();
			activeScene = new SceneData("", -1);
			loadedScenes.Add(activeScene);
			buildingScene = null;
		}

		// Every object destroyed (with OnDisable/OnDestroy), scenes and prefabs unregistered, time 0, PlayerPrefs in a fresh temporary folder.
		public static void Reset()
		{
			for (int pass = 0; pass < 10 && (sceneObjects.Count > 0 || assets.Count > 0); pass++)
			{
				foreach (GameObject go in Roots(sceneObjects))
				{
					DestroyNow(go);
				}
				foreach (GameObject go in assets.ToArray())
				{
					DestroyNow(go);
				}
			}
			sceneObjects.Clear();
			assets.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			operations.Clear();
			pendingDestroys.Clear();
			sceneBuilders.Clear();
			sceneOrder.Clear();
			prefabs.Clear();
			Resources.ClearCache();
			SceneManager.ClearEvents();
			StartUntitledScene();
			Time.ResetClock();
			Input.ResetState();
			HasQuit = false;
			cancelQuit = false;
			suspended = 0;
			InEndOfFrame = false;
			OpenedUrls.Clear();
			Exceptions.Clear();
			Language = SystemLanguage.English;
			Application.ResetState(Path.Combine(Path.GetTempPath(), "enginehost-" + Guid.NewGuid().ToString("N")));
			PlayerPrefs.Unload();
			MiscState.Reset();
			// The billing plug-in's static events and purchases belong to the process too.
			Unibiller.StandInReset();
		}

		public static void RegisterScene(string name, Action build)
		{
			if (!sceneBuilders.ContainsKey(name))
			{
				sceneOrder.Add(name);
			}
			sceneBuilders[name] = build;
		}

		// The prefab leaves the scene: it is an asset from now on, not found, not updated, and no messages reach it.
		public static void RegisterPrefab(string resourcesPath, GameObject prefab)
		{
			MakeAsset(prefab);
			prefabs[resourcesPath] = prefab;
		}

		// Builds the prefab with Awake/OnEnable held back, so none ever run on the asset.
		public static GameObject RegisterPrefab(string resourcesPath, Func<GameObject> build)
		{
			suspended++;
			GameObject prefab;
			try
			{
				prefab = build();
			}
			finally
			{
				suspended--;
			}
			RegisterPrefab(resourcesPath, prefab);
			RefreshAllRoots();
			return prefab;
		}

		public static void RunFrame()
		{
			if (HasQuit)
			{
				return;
			}
			// Each frame advances the clock by the fixed FrameSeconds, unlike Unity, where
			// deltaTime is the measured length of the previous frame. For example, at 1/30 s per
			// frame, RunSeconds(1) runs 30 frames.
			Time.Advance(FrameSeconds);
			Input.BeginFrame();
			FinishOperations();
			RunStarts();
			// FixedUpdate, the physics step and the WaitForFixedUpdate resumes run exactly once
			// per frame here. Unity instead runs the fixed step zero or more times per frame to
			// keep pace with Time.fixedDeltaTime.
			CallAll("FixedUpdate");
			Rigidbody.Step();
			StepCoroutines(Coroutine.Wait.FixedUpdate);
			CallAll("Update");
			StepCoroutines(Coroutine.Wait.NextFrame);
			RunInvokes();
			CallAll("LateUpdate");
			ProcessDestroys();
			InEndOfFrame = true;
			StepCoroutines(Coroutine.Wait.EndOfFrame);
			InEndOfFrame = false;
			ProcessDestroys();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !HasQuit; i++)
			{
				RunFrame();
			}
		}

		// Runs frames until the condition holds (checked before each frame and after the last); false if it never did.
		public static bool RunUntil(Func<bool> cond, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (cond())
				{
					return true;
				}
				if (HasQuit)
				{
					return false;
				}
				RunFrame();
			}
			return cond();
		}

		public static void RunSeconds(float seconds)
		{
			RunFrames((int)Math.Ceiling(seconds / FrameSeconds - 0.0001f));
		}

		// Sends OnApplicationPause (and OnApplicationFocus) to every behaviour on an active object; going to the background saves PlayerPrefs, as Unity does.
		public static void Pause(bool paused)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.gameObject.activeInHierarchy)
				{
					Messages.Call(b, "OnApplicationPause", paused);
				}
			}
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.gameObject.activeInHierarchy)
				{
					Messages.Call(b, "OnApplicationFocus", !paused);
				}
			}
			if (paused)
			{
				PlayerPrefs.SaveIfLoaded();
			}
		}

		// A key press: down (and held) in the next frame, released in the frame after.
		public static void QueueKeyDown(KeyCode key)
		{
			Input.QueueKey(key);
		}

		// The touches that the next frame reports (one frame only).
		public static void QueueTouches(params Touch[] touches)
		{
			Input.QueueTouches(touches);
		}

		// ---- internal: objects ----

		internal static void RegisterGameObject(GameObject go)
		{
			go.sceneData = buildingScene ?? activeScene;
			sceneObjects.Add(go);
		}

		internal static void RegisterBehaviour(Behaviour b)
		{
			behaviours.Add(b);
		}

		internal static GameObject[] SceneObjectsSnapshot()
		{
			return sceneObjects.ToArray();
		}

		internal static GameObject GetPrefab(string path)
		{
			GameObject go;
			prefabs.TryGetValue(path, out go);
			return go;
		}

		static List<GameObject> Roots(List<GameObject> list)
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in list)
			{
				if (go.transform.parentField == null && !go.destroyed)
				{
					roots.Add(go);
				}
			}
			return roots;
		}

		internal static int RootIndex(GameObject go)
		{
			int i = 0;
			foreach (GameObject other in sceneObjects)
			{
				if (other == go)
				{
					return i;
				}
				if (other.transform.parentField == null && other.sceneData == go.sceneData)
				{
					i++;
				}
			}
			return 0;
		}

		internal static void SetSceneOfTree(GameObject go, SceneData scene)
		{
			go.sceneData = scene;
			foreach (Transform child in go.transform.children)
			{
				SetSceneOfTree(child.owner, scene);
			}
		}

		internal static void MarkDontDestroyOnLoad(GameObject root)
		{
			if (!root.isAsset)
			{
				SetSceneOfTree(root, dontDestroyScene);
			}
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children)
			{
				Collect(child.owner, list);
			}
		}

		static void MakeAsset(GameObject prefab)
		{
			prefab.transform.DetachFromParent();
			List<GameObject> tree = new List<GameObject>();
			Collect(prefab, tree);
			foreach (GameObject go in tree)
			{
				go.isAsset = true;
				go.activeCached = false;
				sceneObjects.Remove(go);
				foreach (Component c in go.components)
				{
					if (c is Behaviour)
					{
						behaviours.Remove((Behaviour)c);
						((Behaviour)c).enableSent = false;
					}
				}
			}
			StopInactiveCoroutines();
			if (!assets.Contains(prefab))
			{
				assets.Add(prefab);
			}
		}

		// Brings the active flags of the object and its children up to date, then sends Awake/OnEnable/OnDisable as needed
		// (held back while a scene or prefab is being built: they are sent when the build is over).
		internal static void RefreshActive(GameObject go)
		{
			if (go.destroyed)
			{
				return;
			}
			Transform p = go.transform.parentField;
			bool parentActive = p == null || p.owner.activeCached;
			List<GameObject> tree = new List<GameObject>();
			bool deactivated = false;
			UpdateFlags(go, parentActive, tree, ref deactivated);
			if (deactivated)
			{
				StopInactiveCoroutines();
			}
			if (suspended > 0)
			{
				return;
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null)
					{
						b.Sync();
					}
				}
			}
		}

		static void UpdateFlags(GameObject go, bool parentActive, List<GameObject> tree, ref bool deactivated)
		{
			bool now = go.activeSelfField && parentActive && !go.isAsset && !go.destroyed;
			if (now != go.activeCached)
			{
				go.activeCached = now;
				if (!now)
				{
					deactivated = true;
				}
			}
			tree.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
			{
				UpdateFlags(child.owner, now, tree, ref deactivated);
			}
		}

		static void RefreshAllRoots()
		{
			foreach (GameObject go in Roots(sceneObjects))
			{
				RefreshActive(go);
			}
		}

		static void StopInactiveCoroutines()
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner.destroyed || !c.owner.gameObject.activeCached)
				{
					c.done = true;
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (obj.destroyed)
			{
				return;
			}
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
		}

		static void ProcessDestroys()
		{
			for (int pass = 0; pass < 20; pass++)
			{
				List<Object> due = new List<Object>();
				for (int i = 0; i < pendingDestroys.Count; i++)
				{
					if (pendingDestroys[i].Value <= Time.time)
					{
						due.Add(pendingDestroys[i].Key);
						pendingDestroys.RemoveAt(i);
						i--;
					}
				}
				if (due.Count == 0)
				{
					break;
				}
				foreach (Object o in due)
				{
					DestroyNow(o);
				}
			}
			CleanLists();
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			if (obj is GameObject)
			{
				DestroyGameObject((GameObject)obj);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component)
			{
				DestroyComponent((Component)obj);
			}
			else
			{
				obj.destroyed = true;
			}
			CleanLists();
		}

		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(root, tree);
			foreach (GameObject go in tree)
			{
				go.activeCached = false;
			}
			StopInactiveCoroutines();
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.enableSent)
					{
						b.enableSent = false;
						Messages.Call(b, "OnDisable");
					}
				}
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.awoken)
					{
						Messages.Call(b, "OnDestroy");
					}
				}
			}
			root.transform.DetachFromParent();
			assets.Remove(root);
			foreach (GameObject go in tree)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			listsDirty = true;
		}

		static void DestroyComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && b.enableSent)
			{
				b.enableSent = false;
				Messages.Call(b, "OnDisable");
			}
			if (b != null && b.awoken)
			{
				Messages.Call(b, "OnDestroy");
			}
			if (c.owner != null)
			{
				c.owner.components.Remove(c);
			}
			c.destroyed = true;
			foreach (Coroutine r in coroutines)
			{
				if (r.owner == (object)c)
				{
					r.done = true;
				}
			}
			listsDirty = true;
		}

		static void CleanLists()
		{
			if (!listsDirty)
			{
				return;
			}
			listsDirty = false;
			sceneObjects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);
			invokes.RemoveAll(e => e.cancelled || e.owner.destroyed);
		}

		internal static void ReportException(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- internal: the frame's passes ----

		static void RunStarts()
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.enableSent && !b.started)
				{
					b.started = true;
					Messages.Call(b, "Start");
				}
			}
		}

		static void CallAll(string message)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.enableSent && b.started)
				{
					Messages.Call(b, message);
				}
			}
		}

		static void StepCoroutines(Coroutine.Wait pass)
		{
			Coroutine[] list = coroutines.ToArray();
			if (pass == Coroutine.Wait.NextFrame)
			{
				// As in Unity, routines resume in the order they fell due: those that waited a frame first, then those whose WaitForSeconds ran out, by due time.
				list = list.OrderBy(c => c.wait == Coroutine.Wait.Seconds ? 1 : 0).ThenBy(c => c.wait == Coroutine.Wait.Seconds ? c.resumeTime : 0f).ToArray();
			}
			foreach (Coroutine c in list)
			{
				if (c.done)
				{
					continue;
				}
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
				{
					c.done = true;
					continue;
				}
				bool ready;
				if (pass == Coroutine.Wait.NextFrame)
				{
					ready = c.ReadyInUpdatePass();
				}
				else
				{
					ready = c.wait == pass && Time.frameCount >= c.resumeFrame;
				}
				if (ready)
				{
					c.Step();
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.cancelled || e.owner.destroyed || Time.time < e.due)
				{
					continue;
				}
				if (e.rate < 0f)
				{
					e.cancelled = true;
				}
				else
				{
					e.due += Math.Max(e.rate, 0.0001f);
				}
				System.Reflection.MethodInfo m = Messages.Find(e.owner.GetType(), e.methodName, 0);
				if (m == null || m.GetParameters().Length != 0)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
					continue;
				}
				Messages.Invoke(m, e.owner, null);
			}
			invokes.RemoveAll(e => e.cancelled || e.owner.destroyed);
		}

		static void FinishOperations()
		{
			foreach (AsyncOperation op in operations.ToArray())
			{
				if (Time.frameCount < op.readyFrame)
				{
					continue;
				}
				if (!op.allowSceneActivation)
				{
					op.progress = 0.9f;
					continue;
				}
				operations.Remove(op);
				op.Finish();
			}
		}

		internal static void AddOperation(AsyncOperation op, Action onComplete)
		{
			op.onComplete = onComplete;
			op.readyFrame = Time.frameCount + 1;
			operations.Add(op);
		}

		// ---- internal: coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine handle, string methodName)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner != (object)owner)
				{
					continue;
				}
				if ((routine != null && c.root == routine) || (handle != null && c == (object)handle) || (methodName != null && c.methodName == methodName))
				{
					c.done = true;
				}
			}
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner == (object)owner)
				{
					c.done = true;
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.methodName = methodName;
			e.due = Time.time + time;
			e.rate = rate;
			invokes.Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeEntry e in invokes)
			{
				if (e.owner == (object)owner && (methodName == null || e.methodName == methodName))
				{
					e.cancelled = true;
				}
			}
		}

		// ---- internal: quit ----

		internal static void Quit()
		{
			if (HasQuit)
			{
				return;
			}
			cancelQuit = false;
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.gameObject.activeInHierarchy)
				{
					Messages.Call(b, "OnApplicationQuit");
				}
			}
			if (!cancelQuit)
			{
				HasQuit = true;
				PlayerPrefs.SaveIfLoaded();
			}
			cancelQuit = false;
		}

		internal static void CancelQuit()
		{
			cancelQuit = true;
		}

		// ---- internal: scenes ----

		internal static bool HasScene(string name)
		{
			return sceneBuilders.ContainsKey(name);
		}

		internal static Scene LoadSceneNow(string name, LoadSceneMode mode)
		{
			Action build;
			if (!sceneBuilders.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return new Scene(null);
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in Roots(sceneObjects))
				{
					if (go.sceneData != dontDestroyScene)
					{
						DestroyNow(go);
					}
				}
				loadedScenes.Clear();
				Time.timeSinceLevelLoad = 0f;
			}
			SceneData scene = new SceneData(name, sceneOrder.IndexOf(name));
			loadedScenes.Add(scene);
			if (mode == LoadSceneMode.Single)
			{
				activeScene = scene;
			}
			SceneData previous = buildingScene;
			buildingScene = scene;
			suspended++;
			try
			{
				build();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			finally
			{
				suspended--;
				buildingScene = previous;
			}
			RefreshAllRoots();
			SceneManager.RaiseSceneLoaded(new Scene(scene), mode);
			return new Scene(scene);
		}
	}
}
