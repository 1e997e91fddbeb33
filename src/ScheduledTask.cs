/*
 * Holds one config-driven task: its callback, the messages that can queue it, its level, count and
 * timing limits, and its call history.
 */
using System.Collections.Generic;

public class ScheduledTask
{
	public delegate void VoidTaskDelegate();
	public string taskName;
	public VoidTaskDelegate function;

	public int numberOfTimesCalled;
	public int maxOccurrences;
	public int firstCallDelay;
	public int repeatInterval;
	public int lastTimeCalled;
	public List< MessageID > triggers = new List<MessageID>();
	public List<CharacterType> allowedCharacters = new List<CharacterType>();

	public bool hasDelay;
	public int delay = 0;

	public int minLevel = 0;
	public bool isFirstTime;

}
