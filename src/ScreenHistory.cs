/*
 * A bounded stack of screen-change records. Push appends the newest, and Pop and Peek read the
 * newest, returning null when empty.
 */
using System.Collections.Generic;

public class ScreenHistory
{
	private List<ScreenManager.ChangeScreenData> screenHistory = new List<ScreenManager.ChangeScreenData>();
	private int maxHistory = 10;


	public void Push(ScreenManager.ChangeScreenData changeScreenData)
	{
		// The oldest entry is dropped when the history is full, so at most maxHistory are kept.
		if (screenHistory.Count >= maxHistory)
		{
			// Ten entries are kept at most. For example, an eleventh push drops the oldest, so
			// pushing A, B, C then popping returns C, then B.
			screenHistory.RemoveAt(0);
		}
		screenHistory.Add(changeScreenData);
	}

	public ScreenManager.ChangeScreenData Pop()
	{
		if (screenHistory.Count > 0)
		{
			ScreenManager.ChangeScreenData changeScreenData = screenHistory[screenHistory.Count - 1];
			screenHistory.RemoveAt(screenHistory.Count-1);
			return changeScreenData;
		}
		return null;
	}

	public ScreenManager.ChangeScreenData Peek()
	{
		if (screenHistory.Count > 0)
		{
			ScreenManager.ChangeScreenData changeScreenData = screenHistory[screenHistory.Count - 1];
			return changeScreenData;
		}
		return null;
	}

	public bool HasData()
	{
		if(screenHistory.Count > 0)
		{
			return true;
		}
		return false;
	}
}
