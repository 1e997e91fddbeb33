/*
 * Holds per-level progression data loaded from a CSV config: XP required, coin and gem rewards,
 * max sticker page, new-sticker chance and reward items. SetConfig rebuilds the list row by row,
 * and the row at index r becomes level r+1. The getters look up that list with 1-based levels; for
 * a level outside 1..NumLevels they log an error and return 0 or an empty list. LevelDataLoaded is
 * false until SetConfig has finished, and any getter called before then sees an empty table.
 */
using UnityEngine;
using System.Collections.Generic;
using WelteTix;

public class LevelXPTable : ConfigMonoBehaviour
{
    /// <summary>
    /// Set only at the end of SetConfig and never reset afterwards.
    /// </summary>
    private bool _levelDataLoaded = false;

    /// <summary>
    /// The entry at index i describes level i+1; only SetConfig fills it.
    /// </summary>
    private List<LevelUpData> LevelUpDataList = new List<LevelUpData>();

    public override ConfigFileType GetConfigFileType()
    {
        return ConfigFileType.LevelXPTableConfig;
    }

    public bool LevelDataLoaded
    {
        get { return _levelDataLoaded; }
    }

    public int NumLevels
    {
        get { return LevelUpDataList.Count; }
    }

    // Returns the BASE xp to advance to that level.
    public int GetXP(int level)
    {
        // Levels are 1-based: with 10 rows, levels 1 to 10 are valid, while level 0 or 11 logs an
        // error and returns 0.
        if (level <= 0 || level > NumLevels)
        {
            Debug.LogError("Invalid level");
            return 0;
        }

        return LevelUpDataList[level - 1].XPRequired;
    }

    public int GetGemsReward(int level)
    {
        if (level <= 0 || level > NumLevels)
        {
            Debug.LogError("Invalid level");
            return 0;
        }

        return LevelUpDataList[level - 1].RewardGems;
    }

    public int GetCoinsReward(int level)
    {
        if (level <= 0 || level > NumLevels)
        {
            Debug.LogError("Invalid level");
            return 0;
        }

        return LevelUpDataList[level - 1].RewardCoins;
    }

    public int GetMaxStickerPage(int level)
    {
        if (level <= 0 || level > NumLevels)
        {
            Debug.LogError("Invalid level");
            return 0;
        }

        return LevelUpDataList[level - 1].MaxStickerPage;
    }

    // This will return the player's level that will unlock the page.
    public int GetPlayerLevelPageUnlocksAt(int page)
    {
        // Scans the levels in order and returns the first level whose MaxStickerPage reaches the
        // page; with pages 1,1,2,3 per level, page 2 gives level 3. Returns 0 when no level
        // reaches the page, including when the table is empty.
        for (int i = 0; i < NumLevels; ++i)
        {
            if (LevelUpDataList[i].MaxStickerPage >= page)
            {
                return (i + 1);
            }
        }

        return 0;
    }

    public int GetChanceOfNewSticker(int level)
    {
        if (level <= 0 || level > NumLevels)
        {
            Debug.LogError("Invalid level");
            return 0;
        }

        return LevelUpDataList[level - 1].chanceOfNewSticker;
    }

    public List<LevelUpData.RewardItem> GetRewards(int level)
    {
        if (level <= 0 || level > NumLevels)
        {
            Debug.LogError("Invalid level");
            return new List<LevelUpData.RewardItem>();
        }
        
        // Returns the stored list itself, so a caller that changes it also changes the table.
        return LevelUpDataList[level - 1].RewardItems;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void SetConfig(ConfigFile.CSVData data)
    {
        // Clearing first means a reloaded config replaces the earlier levels instead of appending
        // to them.
        LevelUpDataList.Clear();

        int numRows = data.numRows;

        // Columns are 0 XP, 1 item ids, 2 item counts, 3 coins, 4 gems, 5 max sticker page and 6
        // new-sticker chance.
        for (int row = 0; row < numRows; ++row)
        {
            LevelUpData levelUpData = new LevelUpData();
            data.GetIntValue(0, row, out levelUpData.XPRequired);

            List<int> itemIds = new List<int>();
            data.GetIntListValue(1, row, ref itemIds);

            List<int> itemCounts = new List<int>();
            data.GetIntListValue(2, row, ref itemCounts);

            // Ids and counts pair up by position. If the two lists differ in length, the row keeps
            // no reward items but still gets its other values and a level slot.
            if (itemIds.Count != itemCounts.Count)
            {
                string itemIdString;
                data.GetStringValue(1, row, out itemIdString);
                string itemCountString;
                data.GetStringValue(2, row, out itemCountString);
                DebugLog.Error("Num items ids does not match num item count: " + itemIdString + " && " + itemCountString, DebugType.General);
            }
            else
            {
                for (int i = 0; i < itemIds.Count; i++)
                {
                    // Entries with a count of zero or less are skipped: ids 5,7 with counts 2,0
                    // keep only item 5 with a count of 2. A missing or deprecated item is logged
                    // but still added, and a missing one is added as a null item.
                    if (itemCounts[i] > 0)
                    {
                        BaseItem item = GameModule.Instance.GameItemDatabase.GetItem(itemIds[i]);
                        if (item == null)
                            DebugLog.Error("LevelXPTable: Coudn't find game item in database, check ID: " + itemIds[i], DebugType.General);
                        if (item != null && item.deprecated)
                            DebugLog.Error("LevelXPTable: Reward item has been deprecated: check ID: " + itemIds[i] + ":" + item.Name, DebugType.General);

                        levelUpData.RewardItems.Add(new LevelUpData.RewardItem(item, itemCounts[i]));
                    }
                }
            }

            data.GetIntValue(3, row, out levelUpData.RewardCoins);

            data.GetIntValue(4, row, out levelUpData.RewardGems);
            data.GetIntValue(5, row, out levelUpData.MaxStickerPage);
            data.GetIntValue(6, row, out levelUpData.chanceOfNewSticker);

            LevelUpDataList.Add(levelUpData);
        }

        _levelDataLoaded = true;
        DebugLog.Info("Level data loaded", DebugType.Game);
    }
}
