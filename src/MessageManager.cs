using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's message bus: listeners register per MessageID for a GameObject and a method name, and
/// SendToListeners calls that method on every listener of the message's ID, with the Message when the
/// method takes one. Listeners are bound by method name strings, so renaming a handler breaks delivery.
/// </summary>
public static class MessageManager
{
	private static readonly Dictionary<MessageID, List<Listener>> listeners = new Dictionary<MessageID, List<Listener>>();

	public static void RegisterListener( Listener listener )
	{
		List<Listener> list;
		if( !listeners.TryGetValue( listener.MessageID, out list ) )
		{
			list = new List<Listener>();
			listeners[listener.MessageID] = list;
		}
		list.Add( listener );
	}

	public static void RegisterListener( MessageID id, GameObject target, string methodName )
	{
		RegisterListener( new Listener( id, target, methodName ) );
	}

	public static void RegisterListener( MessageID id, GameObject target, Action<Message> callback )
	{
		RegisterListener( new Listener( id, target, callback ) );
	}

	public static void UnregisterListener( Listener listener )
	{
		List<Listener> list;
		if( listeners.TryGetValue( listener.MessageID, out list ) )
		{
			list.Remove( listener );
		}
	}

	public static void UnregisterListeners( GameObject target )
	{
		foreach( List<Listener> list in listeners.Values )
		{
			list.RemoveAll( l => l.Target == target );
		}
	}

	public static void SendToListeners( MessageID id, GameObject source )
	{
		SendToListeners( new Message( source, id ) );
	}

	public static void SendToListeners( Message message )
	{
		List<Listener> list;
		if( !listeners.TryGetValue( message.ID, out list ) )
		{
			return;
		}
		// A handler may register or unregister while the message goes out, so send to a copy.
		foreach( Listener listener in list.ToArray() )
		{
			if( listener.Target == null || !list.Contains( listener ) )
			{
				continue;
			}
			if( listener.Callback != null )
			{
				listener.Callback( message );
			}
			else
			{
				listener.Target.SendMessage( listener.MethodName, message, SendMessageOptions.DontRequireReceiver );
			}
		}
	}
}
