// Stand-in for Unity's engine (UnityEngine.Events.UnityEvent): a plain list of listeners called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> listeners;

		List<UnityAction<T0>> List
		{
			get { return listeners ?? (listeners = new List<UnityAction<T0>>()); }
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
