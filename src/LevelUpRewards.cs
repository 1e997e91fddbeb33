using System.Collections.Generic;
using WelteTix;

/// <summary>
/// What the player gets for reaching a level, from the level table and the item database:
/// SetupRewards works it out for LevelUpScreen to show, AddItemsToInventory hands it over.
/// </summary>
public static class LevelUpRewards
{
	public static int gems;
	public static List<LevelUpData.RewardItem> rewardItems = new List<LevelUpData.RewardItem>();
	/// <summary>
	/// Items that can be had from this level on.
	/// </summary>
	public static List<BaseItem> unlockedItems = new List<BaseItem>();

	private static int gold;
	private static int level;

	public static void SetupRewards(int level)
	{
		LevelUpRewards.level = level;
		LevelXPTable table = GameModule.Instance.LevelXPTable;

		gems = table.GetGemsReward(level);
		gold = table.GetCoinsReward(level);
		rewardItems = new List<LevelUpData.RewardItem>(table.GetRewards(level));
		unlockedItems = GameItemDatabase.FindNewItemsForLevel(level);
	}

	/// <summary>
	/// The gems are the reward LevelUpScreen shows last; items are listed on their own.
	/// </summary>
	public static bool HasNoRewards
	{
		get { return gems <= 0; }
	}

	public static void AddItemsToInventory()
	{
		Player player = Player.Instance;
		DebugLog.Info("Level " + level + " rewards: " + gems + " gems, " + gold + " gold, " + rewardItems.Count + " items", DebugType.Game);

		foreach (LevelUpData.RewardItem reward in rewardItems)
		{
			if (reward.baseItem != null)
			{
				player.AddItems(reward.baseItem, reward.numItems);
			}
		}

		// Items given away when they unlock, unless the player has one already.
		foreach (BaseItem item in unlockedItems)
		{
			if (item.GiftItemOnUnlock && !player.HasItem(item))
			{
				player.AddItems(item, 1);
			}
		}

		player.AddGems(gems);
		player.AddGold(gold);

		// The level's items are new: the sign-post manager lists them, and lights the store's or the map's marker.
		SignPostManager.Instance.SetNewUnlockedItems(unlockedItems);
		MessageManager.SendToListeners(MessageID.OnRewardItem, player.gameObject);
	}
}
