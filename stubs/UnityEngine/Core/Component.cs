// Stand-in for Unity's engine (UnityEngine.Component, Behaviour): components on a GameObject, with the lifecycle messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner == null ? null : owner.transform; }
		}

		public override string name
		{
			get { return owner == null ? base.name : owner.name; }
			set
			{
				if (owner == null)
				{
					base.name = value;
				}
				else
				{
					owner.name = value;
				}
			}
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return owner.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName)
		{
			owner.SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			owner.SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}
	}

	public class Behaviour : Component
	{
		bool enabledField = true;
		internal bool awoken;
		internal bool started;
		internal bool enableSent;

		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value)
				{
					return;
				}
				enabledField = value;
				if (owner != null && !destroyed)
				{
					Sync();
				}
			}
		}

		internal void SetEnabledSilently(bool value)
		{
			enabledField = value;
		}

		// Sends Awake, OnEnable and OnDisable as the object's active state and the enabled flag now ask.
		internal void Sync()
		{
			if (EngineHost.Suspended || destroyed || owner == null || owner.isAsset)
			{
				return;
			}
			bool active = owner.activeCached;
			if (active && !awoken)
			{
				awoken = true;
				Messages.Call(this, "Awake");
				if (destroyed || owner == null)
				{
					return;
				}
				active = owner.activeCached;
			}
			bool want = active && enabledField && awoken;
			if (want && !enableSent)
			{
				enableSent = true;
				Messages.Call(this, "OnEnable");
			}
			else if (!want && enableSent)
			{
				enableSent = false;
				Messages.Call(this, "OnDisable");
			}
		}
	}
}
