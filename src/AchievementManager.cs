using System.Collections.Generic;
using WelteTix;

/// <summary>
/// The player's achievements, saved and loaded with the rest of the save game. An achievement is
/// named by its id and, once unlocked, stays unlocked.
/// </summary>
public class AchievementManager : AutoCreateSingleton<AchievementManager>, SaveGameEntity
{
	public static AchievementManager Instance
	{
		get { return (AchievementManager)mInstance; }
		set { mInstance = value; }
	}

	private const string saveKey = "UnlockedAchievements";

	private List<string> unlocked = new List<string>();

	public void Unlock(string achievementID)
	{
		if (!unlocked.Contains(achievementID))
		{
			DebugLog.Info("Achievement unlocked: " + achievementID, DebugType.Game);
			unlocked.Add(achievementID);
		}
	}

	public bool IsUnlocked(string achievementID)
	{
		return unlocked.Contains(achievementID);
	}

	public void InitDefault()
	{
		unlocked.Clear();
	}

	public void PreSave() { }

	public void Save(Serialiser serialiser)
	{
		serialiser.SetStringArray(saveKey, unlocked.ToArray());
	}

	public void Load(Serialiser serialiser)
	{
		string[] stored;
		unlocked.Clear();
		if (serialiser.GetStringArray(saveKey, out stored) && stored != null)
		{
			unlocked.AddRange(stored);
		}
	}

	public void PostLoad() { }
}
