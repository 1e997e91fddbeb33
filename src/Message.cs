using UnityEngine;

/// <summary>
/// The payload that MessageManager delivers: who sent it, which MessageID, and an optional string or int value.
/// </summary>
public class Message
{
	public GameObject Source { get; private set; }

	public MessageID ID { get; private set; }

	public string MessageValue { get; private set; }

	public int intMessageValue { get; private set; }

	public Message( GameObject source, MessageID id )
	{
		Source = source;
		ID = id;
	}

	public Message( GameObject source, MessageID id, string messageValue ) : this( source, id )
	{
		MessageValue = messageValue;
	}

	public Message( GameObject source, MessageID id, int intMessageValue ) : this( source, id )
	{
		this.intMessageValue = intMessageValue;
	}
}
