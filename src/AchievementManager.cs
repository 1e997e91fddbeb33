using System.Collections.Generic;
using WelteTix;

/// <summary>
/// The player's achievements, saved and loaded with the rest of the save game: the ids of the
/// unlocked ones.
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
