// Stand-in for Unity's engine (UnityEngine.Events.UnityEvent): a plain list of listeners called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();

		public int GetPersistentEventCount()
		{
			return 0;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> listeners;

		List<UnityAction> List
		{
			get { return listeners ?? (listeners = new List<UnityAction>()); }
		}

		public void AddListener(UnityAction call)
		{
			List.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			List.Remove(call);
		}

		public override void RemoveAllListeners()
		{
			List.Clear();
		}

		public void Invoke()
		{
			foreach (UnityAction a in List.ToArray())
			{
				a();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> listeners;

		List<UnityAction<T0>> List
		{
			get { return listeners ?? (listeners = new List<UnityAction<T0>>()); }
		}

		public void AddListener(UnityAction<T0> call)
		{
			List.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			List.Remove(call);
		}

		public override void RemoveAllListeners()
		{
			List.Clear();
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> a in List.ToArray())
			{
				a(arg0);
			}
		}
	}
}
