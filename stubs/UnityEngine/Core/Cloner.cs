// Stand-in for Unity's engine: Object.Instantiate's deep copy of a GameObject hierarchy, its components and their field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Skip = new object();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component)
			{
				source = ((Component)original).gameObject;
			}
			if ((object)source == null)
			{
				Object copy = original.ShallowCopy();
				CopyFields(original, copy, new Dictionary<Object, Object>(), new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone;
			Transform st = source.transform;
			Vector3 worldPos = st.position;
			Quaternion worldRot = st.rotation;
			EngineHost.SuspendMessages(true);
			try
			{
				clone = CloneTree(source, map, pairs);
				Dictionary<object, object> visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				foreach (KeyValuePair<Component, Component> pair in pairs)
				{
					CopyFields(pair.Key, pair.Value, map, visited, false);
				}
				clone.name = source.name + "(Clone)";
				Transform ct = clone.transform;
				if (position.HasValue)
				{
					ct.SetParent(parent, false);
					ct.position = position.Value;
					ct.rotation = rotation.Value;
				}
				else if (parent != null && !worldSpace)
				{
					ct.SetParent(parent, false);
				}
				else
				{
					ct.SetParent(parent, false);
					ct.position = worldPos;
					ct.rotation = worldRot;
				}
			}
			finally
			{
				EngineHost.SuspendMessages(false);
			}
			EngineHost.RefreshActive(clone);
			if (original is Component)
			{
				return map[original];
			}
			return clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = GameObject.CreateBareObject(source.name);
			map[source] = go;
			map[source.transform] = go.transform;
			go.activeSelfField = source.activeSelfField;
			go.tag = source.tag;
			go.layer = source.layer;
			go.isStatic = source.isStatic;
			Transform st = source.transform;
			go.transform.SetLocalTRS(st.localPosition, st.localRotation, st.localScale);
			foreach (Component c in source.components.ToArray())
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component copy = go.AddComponentSilently(c.GetType());
				map[c] = copy;
				if (c is Behaviour)
				{
					((Behaviour)copy).SetEnabledSilently(((Behaviour)c).enabled);
				}
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.children.ToArray())
			{
				GameObject childCopy = CloneTree(child.owner, map, pairs);
				childCopy.transform.parentField = go.transform;
				go.transform.children.Add(childCopy.transform);
			}
			return go;
		}

		static bool IsCoreType(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(object) || t == typeof(ValueType);
		}

		// Unity's serialiser never leaves a serialized array, list or string of a script null: they start empty.
		internal static void FillSerializedDefaults(object component)
		{
			foreach (FieldInfo f in FieldsOf(component.GetType()))
			{
				if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.GetValue(component) != null)
				{
					continue;
				}
				Type t = f.FieldType;
				if (t == typeof(string))
				{
					f.SetValue(component, "");
				}
				else if (t.IsArray && t.GetArrayRank() == 1)
				{
					f.SetValue(component, Array.CreateInstance(t.GetElementType(), 0));
				}
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					f.SetValue(component, Activator.CreateInstance(t));
				}
			}
		}

		static FieldInfo[] FieldsOf(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields))
			{
				return fields;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					// Unlike Unity, which copies only serialized fields (public or marked
					// SerializeField), every non-constant field is taken here, private ones
					// included; only NonSerialized and delegate fields are left out.
					if (!f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						list.Add(f);
					}
				}
			}
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		// Copies every field; readonly ones only in plain data objects (components keep what their constructor made).
		static void CopyFields(object source, object target, Dictionary<Object, Object> map, Dictionary<object, object> visited, bool includeReadOnly)
		{
			foreach (FieldInfo f in FieldsOf(source.GetType()))
			{
				if (f.IsInitOnly && !includeReadOnly)
				{
					continue;
				}
				object value = CloneValue(f.GetValue(source), map, visited);
				if (value != Skip)
				{
					f.SetValue(target, value);
				}
			}
		}

		static bool IsPlain(Type t)
		{
			bool plain;
			if (plainCache.TryGetValue(t, out plain))
			{
				return plain;
			}
			plainCache[t] = true;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
			{
				plain = true;
			}
			else if (t.IsValueType)
			{
				plain = true;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!IsPlain(f.FieldType))
					{
						plain = false;
						break;
					}
				}
			}
			else
			{
				plain = false;
			}
			plainCache[t] = plain;
			return plain;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		// The value the clone's field gets: objects inside the copied hierarchy re-pointed, arrays, lists and serializable data copied; Skip leaves the clone's own value.
		static object CloneValue(object value, Dictionary<Object, Object> map, Dictionary<object, object> visited)
		{
			if (value == null)
			{
				return null;
			}
			Object uo = value as Object;
			if ((object)uo != null)
			{
				Object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type t = value.GetType();
			if (IsPlain(t))
			{
				return value;
			}
			if (t.IsValueType)
			{
				object boxed = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(value, boxed, map, visited, true);
				return boxed;
			}
			object known;
			// Shared and cyclic references to one array, list or serializable object stay shared
			// in the clone through visited, whereas Unity's serializer copies a plain serializable
			// class separately at each reference.
			if (visited.TryGetValue(value, out known))
			{
				return known;
			}
			if (t.IsArray)
			{
				Array source = (Array)value;
				Type element = t.GetElementType();
				// Arrays of rank above one are shallow-copied here, though Unity does not
				// serialize them, so in Unity the clone keeps whatever the field initialiser gave.
				if (IsPlain(element) || source.Rank != 1)
				{
					Array plainCopy = (Array)source.Clone();
					visited[value] = plainCopy;
					return plainCopy;
				}
				Array copy = Array.CreateInstance(element, source.Length);
				visited[value] = copy;
				for (int i = 0; i < source.Length; i++)
				{
					object v = CloneValue(source.GetValue(i), map, visited);
					copy.SetValue(v == Skip ? source.GetValue(i) : v, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList source = (IList)value;
				IList copy = (IList)Activator.CreateInstance(t, source.Count);
				visited[value] = copy;
				foreach (object item in source)
				{
					object v = CloneValue(item, map, visited);
					copy.Add(v == Skip ? item : v);
				}
				return copy;
			}
			if (IsSerializableClass(t))
			{
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true)
					: RuntimeHelpers.GetUninitializedObject(t);
				visited[value] = copy;
				CopyFields(value, copy, map, visited, true);
				return copy;
			}
			return Skip;
		}
	}
}
