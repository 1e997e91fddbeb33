// Stand-in for Unity's engine (UnityEngine.GameObject): components, active state with OnEnable/OnDisable, tags, layers, Find and messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformField;
		internal bool activeSelfField = true;
		internal bool activeCached;
		internal bool isAsset;
		internal SceneData sceneData;
		string tagField = "Untagged";
		int layerField;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, null)
		{
		}

		public GameObject(string name, params Type[] components)
		{
			CreateBare(name);
			if (components != null)
			{
				foreach (Type t in components)
				{
					AddComponent(t);
				}
			}
			EngineHost.RefreshActive(this);
		}

		GameObject(bool bare)
		{
		}

		internal static GameObject CreateBareObject(string name)
		{
			GameObject go = new GameObject(true);
			go.CreateBare(name);
			return go;
		}

		void CreateBare(string name)
		{
			this.name = name;
			transformField = new Transform();
			transformField.owner = this;
			components.Add(transformField);
			EngineHost.RegisterGameObject(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return transformField; }
		}

		public bool activeSelf
		{
			get { return activeSelfField; }
		}

		public bool activeInHierarchy
		{
			get { return activeCached && !destroyed; }
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value)
			{
				return;
			}
			activeSelfField = value;
			EngineHost.RefreshActive(this);
		}

		public string tag
		{
			get { return tagField; }
			// Any string is stored here, unlike Unity, which throws when the tag is not defined in
			// the tag manager. For the same reason, FindGameObjectWithTag and
			// FindGameObjectsWithTag give null and an empty array for an unknown tag, where Unity
			// throws.
			set { tagField = value; }
		}

		public int layer
		{
			get { return layerField; }
			// Any int is stored here, unlike Unity, which logs an error when the layer lies
			// outside 0 to 31.
			set { layerField = value; }
		}

		public bool isStatic { get; set; }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (object attr in componentType.GetCustomAttributes(true))
			{
				if (attr.GetType().Name != "RequireComponent")
				{
					continue;
				}
				foreach (FieldInfo f in attr.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					Type required = f.GetValue(attr) as Type;
					if (required != null && GetComponent(required) == null && typeof(Component).IsAssignableFrom(required) && !required.IsAbstract)
					{
						AddComponent(required);
					}
				}
			}
			// No DisallowMultipleComponent check is made, and a second Transform is not refused,
			// so a duplicate is added. Unity logs an error and returns null in both cases.
			Component c = AddComponentSilently(componentType);
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				b.Sync();
			}
			return c;
		}

		internal Component AddComponentSilently(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			if (c is MonoBehaviour)
			{
				Cloner.FillSerializedDefaults(c);
			}
			c.owner = this;
			components.Add(c);
			if (c is Behaviour && !isAsset)
			{
				EngineHost.RegisterBehaviour((Behaviour)c);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			GetComponents<T>(list);
			return list.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					results.Add((T)(object)c);
				}
			}
		}

		// Unity looks at this object and its children, the inactive ones only when asked.
		internal void CollectInChildren(Type type, bool includeInactive, List<Component> results, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					results.Add(c);
					if (firstOnly)
					{
						return;
					}
				}
			}
			foreach (Transform child in transformField.children.ToArray())
			{
				child.owner.CollectInChildren(type, includeInactive, results, firstOnly);
				if (firstOnly && results.Count > 0)
				{
					return;
				}
			}
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list, true);
			return list.Count > 0 ? list[0] : null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			GetComponentsInChildren<T>(includeInactive, list);
			return list.ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list, false);
			results.Clear();
			foreach (Component c in list)
			{
				results.Add((T)(object)c);
			}
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transformField; t != null; t = t.parentField)
			{
				if (!t.owner.activeInHierarchy && t.owner != this)
				{
					continue;
				}
				Component c = t.owner.GetComponent(type);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// As Unity documents, a message does not reach an inactive object.
		bool Deliver(string methodName, object value)
		{
			bool received = false;
			if (!activeInHierarchy)
			{
				return false;
			}
			foreach (Component c in components.ToArray())
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				if (value == null ? Messages.Call(c, methodName) : Messages.Call(c, methodName, value))
				{
					received = true;
				}
			}
			return received;
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = Broadcast(methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy || destroyed)
			{
				return false;
			}
			bool received = Deliver(methodName, parameter);
			foreach (Transform child in transformField.children.ToArray())
			{
				if (child.owner.Broadcast(methodName, parameter))
				{
					received = true;
				}
			}
			return received;
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			SendMessageUpwards(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transformField; t != null; t = t.parentField)
			{
				if (t.owner.Deliver(methodName, value))
				{
					received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in EngineHost.SceneObjectsSnapshot())
				{
					if (go.transformField.parentField != null || go.name != rootName)
					{
						continue;
					}
					Transform found = slash < 0 ? go.transformField : go.transformField.Find(path.Substring(slash + 1));
					if (found != null && found.owner.activeInHierarchy)
					{
						return found.owner;
					}
				}
				return null;
			}
			foreach (GameObject go in EngineHost.SceneObjectsSnapshot())
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineHost.SceneObjectsSnapshot())
			{
				if (go.tagField == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineHost.SceneObjectsSnapshot())
			{
				if (go.tagField == tag && go.activeInHierarchy)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}
	}
}
