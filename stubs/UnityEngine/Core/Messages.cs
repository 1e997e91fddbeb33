// Stand-in for Unity's engine: finds message methods (Awake, Update, SendMessage targets …) by name through reflection, any access level, cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// A method of that name taking argCount parameters (0 or 1); with argCount 1 a parameterless one is the fallback, and the other way round.
		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			(Type, string, int) key = (type, name, argCount);
			MethodInfo found;
			if (cache.TryGetValue(key, out found))
			{
				return found;
			}
			found = Search(type, name, argCount) ?? Search(type, name, 1 - argCount);
			cache[key] = found;
			return found;
		}

		static MethodInfo Search(Type type, string name, int argCount)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount)
					{
						return m;
					}
				}
			}
			return null;
		}

		// Calls the message on the target; the exception of a failing message is logged, as Unity does, and the loop goes on.
		internal static bool Call(Component target, string name)
		{
			return CallWith(target, name, null, false);
		}

		internal static bool Call(Component target, string name, object arg)
		{
			return CallWith(target, name, arg, true);
		}

		static bool CallWith(Component target, string name, object arg, bool hasArg)
		{
			MethodInfo m = Find(target.GetType(), name, hasArg ? 1 : 0);
			if (m == null)
			{
				return false;
			}
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				if (arg != null && !pt.IsInstanceOfType(arg))
				{
					return false;
				}
				if (arg == null && pt.IsValueType)
				{
					arg = Activator.CreateInstance(pt);
				}
				args = new object[] { arg };
			}
			object result = Invoke(m, target, args);
			MonoBehaviour mb = target as MonoBehaviour;
			IEnumerator routine = result as IEnumerator;
			if (mb != null && routine != null && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				EngineHost.StartCoroutine(mb, routine, null);
			}
			return true;
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				EngineHost.ReportException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				EngineHost.ReportException(e);
			}
			return null;
		}
	}
}
