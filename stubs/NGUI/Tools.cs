// Working replacement for NGUI's helpers (NGUITools, NGUIMath, NGUIText, Localization, EventDelegate, PropertyBinding, BetterList), written from the game's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class NGUITools
{
	static AudioSource mSoundSource;

	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(go, parent);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		if (go == null || parent == null)
		{
			return;
		}
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null)
		{
			return;
		}
		GameObject go = obj as GameObject;
		if (go != null)
		{
			go.transform.parent = null;
		}
		// A Transform is passed straight to Object.Destroy, which Unity refuses for a Transform
		// component. NGUI's Destroy first turns a Transform into its GameObject, and outside play
		// mode it uses DestroyImmediate, which this stub never does.
		UnityEngine.Object.Destroy(obj);
	}

	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		for (int i = 0; i < UICamera.list.size; ++i)
		{
			Camera cam = UICamera.list[i].GetComponent<Camera>();
			if (cam != null && (cam.cullingMask & mask) != 0)
			{
				return cam;
			}
		}
		Camera[] cameras = UnityEngine.Object.FindObjectsOfType(typeof(Camera)) as Camera[];
		if (cameras != null)
		{
			foreach (Camera cam in cameras)
			{
				if (cam != null && cam.enabled && (cam.cullingMask & mask) != 0)
				{
					return cam;
				}
			}
		}
		return null;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go != null ? FindInParents<T>(go.transform) : null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		if (go == null)
		{
			return;
		}
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			SetActive(t.GetChild(i).gameObject, state);
		}
	}

	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null)
		{
			return;
		}
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			SetLayer(t.GetChild(i).gameObject, layer);
		}
	}

	// Widgets find their panel when asked, so there is nothing to refresh.
	public static void MarkParentAsChanged(GameObject go)
	{
	}

	public static AudioSource PlaySound(AudioClip clip)
	{
		return PlaySound(clip, 1f, 1f);
	}

	// Plays the clip once on a shared source, as NGUI does on the listener.
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null || volume < 0.01f)
		{
			return null;
		}
		if (mSoundSource == null)
		{
			GameObject go = new GameObject("NGUI Sound");
			UnityEngine.Object.DontDestroyOnLoad(go);
			mSoundSource = go.AddComponent<AudioSource>();
		}
		mSoundSource.pitch = pitch;
		mSoundSource.PlayOneShot(clip, volume);
		return mSoundSource;
	}
}

public static class NGUIMath
{
	// Puts trans over the spot where target is seen, going through each one's camera.
	public static void OverlayPosition(this Transform trans, Transform target)
	{
		Camera myCam = NGUITools.FindCameraForLayer(trans.gameObject.layer);
		Camera targetCam = NGUITools.FindCameraForLayer(target.gameObject.layer);
		if (myCam == null || targetCam == null)
		{
			trans.position = target.position;
			return;
		}
		Vector3 v = targetCam.WorldToViewportPoint(target.position);
		trans.position = myCam.ViewportToWorldPoint(v);
		Vector3 lp = trans.localPosition;
		lp.x = Mathf.Round(lp.x);
		lp.y = Mathf.Round(lp.y);
		lp.z = 0f;
		trans.localPosition = lp;
	}
}

public static class NGUIText
{
	public static Font dynamicFont;
	public static FontStyle fontStyle = FontStyle.Normal;
	public static int fontSize = 16;
	public static float spacingX;

	static string mPrepared = "";

	// There are no font files to read glyphs from, so characters are requested and measured as a plain font would be.
	public static void Prepare(string text)
	{
		mPrepared = text ?? "";
	}

	public static void Update(bool request)
	{
		if (request)
		{
			Prepare(mPrepared);
		}
	}

	// Advance of one character: half the font size (a full one for wide characters), plus the spacing; nothing for line breaks.
	public static float GetGlyphWidth(int ch, int prev)
	{
		if (ch == '\n' || ch == '\r')
		{
			return 0f;
		}
		float w = ch > 0x2E80 ? fontSize : fontSize * 0.5f;
		return w + spacingX;
	}

	public static string EncodeColor(Color c)
	{
		int r = Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f);
		int g = Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f);
		int b = Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f);
		return r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
	}
}

public static class Localization
{
	// Key -> one value per language column, read from the CSV TextAsset "Localization" when there is one.
	static Dictionary<string, string[]> mDictionary;
	static string[] mLanguages;
	static int mLanguageIndex = -1;
	static string mLanguage;

	public static string language
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage))
			{
				language = null;
			}
			return mLanguage;
		}
		// Setting the language here neither saves it to PlayerPrefs nor sends OnLocalize to the
		// UI, though NGUI does both, so labels already on screen keep their old text. When no
		// language has been chosen yet, NGUI reads the saved choice, whereas this stub takes the
		// first CSV column.
		set
		{
			Load();
			if (string.IsNullOrEmpty(value))
			{
				value = mLanguages != null && mLanguages.Length > 0 ? mLanguages[0] : "English";
			}
			mLanguage = value;
			mLanguageIndex = mLanguages != null ? Array.IndexOf(mLanguages, value) : -1;
			if (mLanguageIndex < 0 && mLanguages != null && mLanguages.Length > 0)
			{
				mLanguageIndex = 0;
			}
		}
	}

	public static bool Exists(string key)
	{
		Load();
		return key != null && mDictionary.ContainsKey(key);
	}

	public static string Get(string key)
	{
		if (key == null)
		{
			return null;
		}
		if (string.IsNullOrEmpty(mLanguage))
		{
			language = null;
		}
		string[] values;
		if (mLanguageIndex >= 0 && mDictionary.TryGetValue(key, out values) && mLanguageIndex < values.Length)
		{
			string v = values[mLanguageIndex];
			if (!string.IsNullOrEmpty(v))
			{
				return v;
			}
		}
		return key;
	}

	static void Load()
	{
		if (mDictionary != null)
		{
			return;
		}
		mDictionary = new Dictionary<string, string[]>();
		TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
		if (asset == null || string.IsNullOrEmpty(asset.text))
		{
			return;
		}
		List<List<string>> rows = ReadCsv(asset.text);
		if (rows.Count == 0)
		{
			return;
		}
		List<string> header = rows[0];
		mLanguages = header.GetRange(1, header.Count - 1).ToArray();
		for (int i = 1; i < rows.Count; ++i)
		{
			List<string> row = rows[i];
			if (row.Count < 2 || string.IsNullOrEmpty(row[0]))
			{
				continue;
			}
			mDictionary[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
		}
	}

	static List<List<string>> ReadCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == '"')
				{
					if (i + 1 < text.Length && text[i + 1] == '"')
					{
						cell.Append('"');
						++i;
					}
					else
					{
						quoted = false;
					}
				}
				else
				{
					cell.Append(c);
				}
			}
			else if (c == '"')
			{
				quoted = true;
			}
			else if (c == ',')
			{
				row.Add(cell.ToString());
				cell.Length = 0;
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
				{
					++i;
				}
				row.Add(cell.ToString());
				cell.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else
			{
				cell.Append(c);
			}
		}
		if (cell.Length > 0 || row.Count > 0)
		{
			row.Add(cell.ToString());
			rows.Add(row);
		}
		return rows;
	}
}

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot;

	// A callback on a script is kept as its target and method name, so a cloned prefab calls its own copy.
	[NonSerialized]
	Callback mCallback;
	[SerializeField]
	MonoBehaviour mTarget;
	[SerializeField]
	string mMethodName;
	[SerializeField]
	Parameter[] mParameters;

	// An argument of the method, read from an object's field or property when the delegate runs (as the inspector links it).
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		public Parameter()
		{
		}

		public Parameter(UnityEngine.Object obj, string field)
		{
			this.obj = obj;
			this.field = field;
		}

		public object value
		{
			get
			{
				// Linked without a field, the argument is the object itself.
				return obj == null ? null : string.IsNullOrEmpty(this.field) ? obj : new PropertyReference(obj as Component, this.field).Get();
			}
		}
	}

	// One slot per argument of the target's method.
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null && mTarget != null)
			{
				MethodInfo mi = Array.Find(mTarget.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), m => m.Name == mMethodName);
				mParameters = new Parameter[mi != null ? mi.GetParameters().Length : 0];
			}
			return mParameters;
		}
	}

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		MonoBehaviour target = call.Target as MonoBehaviour;
		if (target != null && !call.Method.IsStatic)
		{
			mTarget = target;
			mMethodName = call.Method.Name;
		}
		else
		{
			mCallback = call;
		}
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	bool SameAs(EventDelegate other)
	{
		if (ReferenceEquals(this, other))
		{
			return true;
		}
		if (other == null)
		{
			return false;
		}
		if (mCallback != null)
		{
			return mCallback.Equals(other.mCallback);
		}
		return other.mCallback == null && ReferenceEquals(mTarget, other.mTarget) && mMethodName == other.mMethodName;
	}

	// Calls the callback, or the target's method of that name taking the linked arguments (private ones too, looked up through the base classes).
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName))
		{
			return false;
		}
		int count = mParameters != null ? mParameters.Length : 0;
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo mi = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == mMethodName && m.GetParameters().Length == count);
			if (mi != null)
			{
				mi.Invoke(mTarget, count == 0 ? null : Array.ConvertAll(mParameters, p => p != null ? p.value : null));
				return true;
			}
		}
		Debug.LogWarning("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName);
		return false;
	}

	// Runs every delegate of the list in order; one-shot ones are taken off after they ran. Delegates may change the list while it runs.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count;)
		{
			EventDelegate del = list[i];
			if (del == null)
			{
				++i;
				continue;
			}
			// A delegate that throws stops the rest of the list in this stub, whereas NGUI catches
			// and logs the exception and goes on.
			del.Execute();
			int idx = list.IndexOf(del);
			if (idx < 0)
			{
				continue;
			}
			if (del.oneShot)
			{
				list.RemoveAt(idx);
				i = idx;
			}
			else
			{
				i = idx + 1;
			}
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		return Add(list, new EventDelegate(callback), oneShot);
	}

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
	{
		return Add(list, ev, ev != null && ev.oneShot);
	}

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null)
		{
			return null;
		}
		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.SameAs(ev))
			{
				return existing;
			}
		}
		// The delegate passed in is stored itself and its oneShot is overwritten. NGUI instead
		// stores a new delegate with the same target, method and parameters.
		ev.oneShot = oneShot;
		list.Add(ev);
		return ev;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null)
		{
			return false;
		}
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].SameAs(ev))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}

public class PropertyReference
{
	Component mTarget;
	string mName;

	public PropertyReference()
	{
	}

	public PropertyReference(Component target, string fieldName)
	{
		mTarget = target;
		mName = fieldName;
	}

	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	public object Get()
	{
		if (mTarget == null || string.IsNullOrEmpty(mName))
		{
			return null;
		}
		Type t = mTarget.GetType();
		FieldInfo fi = t.GetField(mName, Flags);
		if (fi != null)
		{
			return fi.GetValue(mTarget);
		}
		PropertyInfo pi = t.GetProperty(mName, Flags);
		return pi != null && pi.CanRead ? pi.GetValue(mTarget, null) : null;
	}

	public bool Set(object value)
	{
		if (mTarget == null || string.IsNullOrEmpty(mName))
		{
			return false;
		}
		Type t = mTarget.GetType();
		FieldInfo fi = t.GetField(mName, Flags);
		if (fi != null)
		{
			fi.SetValue(mTarget, Convert(value, fi.FieldType));
			return true;
		}
		PropertyInfo pi = t.GetProperty(mName, Flags);
		if (pi != null && pi.CanWrite)
		{
			pi.SetValue(mTarget, Convert(value, pi.PropertyType), null);
			return true;
		}
		return false;
	}

	static object Convert(object value, Type to)
	{
		if (value == null || to.IsInstanceOfType(value))
		{
			return value;
		}
		if (to == typeof(string))
		{
			return value.ToString();
		}
		return System.Convert.ChangeType(value, to);
	}
}

public class PropertyBinding : MonoBehaviour
{
	public PropertyReference source;
	public PropertyReference target;

	// Copies the source's value to the target each frame, as a source-to-target binding does.
	void LateUpdate()
	{
		if (source == null || target == null)
		{
			return;
		}
		// This stub always copies late in each frame and only from source to target. NGUI's
		// PropertyBinding lets the update time and the direction be chosen.
		target.Set(source.Get());
	}
}

/// <summary>
/// This stub wraps a List, whereas NGUI's BetterList exposes its array as buffer and size as a
/// public field, neither of which this stub has.
/// </summary>
public class BetterList<T>
{
	readonly List<T> mList = new List<T>();

	public int size
	{
		get { return mList.Count; }
	}

	public T this[int i]
	{
		get { return mList[i]; }
		set { mList[i] = value; }
	}

	public void Add(T item)
	{
		mList.Add(item);
	}

	public bool Remove(T item)
	{
		return mList.Remove(item);
	}

	public void RemoveAt(int i)
	{
		mList.RemoveAt(i);
	}
}
