using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Requirements and rewards for reaching one level.
/// </summary>
public class LevelUpData
{   // Hands pack items, characters

    // The rewards to hand over on level up
	public class RewardItem
	{
		public BaseItem	baseItem;
		/// <summary>
		/// Copies of baseItem granted on level up.
		/// </summary>
		public int		numItems;

		public RewardItem(BaseItem item, int count)
		{
			numItems = count;
			baseItem = item;
            }
	}
	// XP points required to reach this level
	public int			XPRequired;
	// Coins and Gem rewards for achieving this level!
	public int			RewardCoins;
	public int			RewardGems;
	
	// Stickers, based on user setting at game start
	public int			MaxStickerPage;
	
	
	// This is set for every level
	public int			chanceOfNewSticker;
	
	// Base items as level up rewards - list of items and quantities !
	public List<RewardItem> RewardItems = new List<RewardItem>();

}
