// Stand-in for Unity's engine (UnityEngine.MonoBehaviour): coroutines and Invoke timers, run by EngineHost's frame loop.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Messages.Find(GetType(), methodName, value != null ? 1 : 0);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine = method.Invoke(this, args) as IEnumerator;
			if (routine == null)
			{
				return null;
			}
			return EngineHost.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineHost.StopCoroutines(this, routine, null, null);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineHost.StopCoroutines(this, null, routine, null);
		}

		public void StopCoroutine(string methodName)
		{
			EngineHost.StopCoroutines(this, null, null, methodName);
		}

		public void StopAllCoroutines()
		{
			EngineHost.StopAllCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			EngineHost.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			EngineHost.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineHost.CancelInvokes(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
