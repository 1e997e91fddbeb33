using System;
using UnityEngine;

/// <summary>
/// A registration with MessageManager: the MessageID, the GameObject to notify and the method to call on it.
/// </summary>
public class Listener
{
	public MessageID MessageID { get; private set; }

	public GameObject Target { get; private set; }

	public string MethodName { get; private set; }

	public Action<Message> Callback { get; private set; }

	public Listener( MessageID id, GameObject target, string methodName )
	{
		MessageID = id;
		Target = target;
		MethodName = methodName;
	}

	public Listener( MessageID id, GameObject target, Action<Message> callback )
	{
		MessageID = id;
		Target = target;
		Callback = callback;
	}
}
