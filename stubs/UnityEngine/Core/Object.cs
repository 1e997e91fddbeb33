// Stand-in for Unity's engine (UnityEngine.Object): names, ids, destruction with Unity's null semantics, Instantiate and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int instanceId;
		string objectName;
		internal bool destroyed;

		public Object()
		{
			instanceId = ++nextId;
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			if (instanceId == 0)
			{
				instanceId = ++nextId;
			}
			return instanceId;
		}

		internal void NewInstanceId()
		{
			instanceId = ++nextId;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && o == null)
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return GetInstanceID();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed;
			bool yNull = (object)y == null || y.destroyed;
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && !exists.destroyed;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null)
			{
				return;
			}
			EngineHost.ScheduleDestroy(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj == null)
			{
				return;
			}
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if ((object)go == null)
			{
				return;
			}
			// The root of target's hierarchy is marked even when target sits on a child object,
			// while Unity only accepts a root GameObject, or a component on one, and logs a
			// warning otherwise.
			EngineHost.MarkDontDestroyOnLoad(go.transform.root.gameObject);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, null, false, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Cloner.Instantiate(original, parent, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.NewInstanceId();
			copy.destroyed = false;
			return copy;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in EngineHost.SceneObjectsSnapshot())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				// When type is Object, only the GameObjects are listed and none of their
				// components are, while Unity's FindObjectsOfType(typeof(Object)) also returns
				// components and other loaded objects.
				if (type.IsAssignableFrom(typeof(GameObject)))
				{
					list.Add(go);
					continue;
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						list.Add(c);
					}
				}
			}
			Array result = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				result.SetValue(list[i], i);
			}
			return (Object[])result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}
	}
}
