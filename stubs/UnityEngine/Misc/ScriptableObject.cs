// Stand-in for Unity's engine (UnityEngine.ScriptableObject): a plain data object; CreateInstance runs its Awake and OnEnable.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.name = "";
			Send(o, "Awake");
			Send(o, "OnEnable");
			return o;
		}

		static void Send(object target, string methodName)
		{
			for (Type t = target.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					m.Invoke(target, null);
					return;
				}
			}
		}
	}
}
