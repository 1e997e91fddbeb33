/*
 * Tracks a cycling daily-prize schedule and the time the next claim is due, and persists both.
 * ClaimDailyReward grants the chosen chest's prize, pushes the due time a day ahead and advances
 * the schedule, but only when CanClaimReward allows it; as that method returns false, claims
 * change nothing. GetPrize picks the entry by claim count and swaps an already unlocked background
 * for the replacement item.
 */
using System;
using System.Collections.Generic;
using WelteTix;

public class Prize
{
    public BaseItem item;
    public int num;
}

public class DailyPrizes
{
    /// <summary>
    /// Each day offers four chest slots; the chest index given to GetPrize selects one of them.
    /// </summary>
    public Prize[] prizes = new Prize[4];
}

public class DailyRewardManager : Singleton<DailyRewardManager>, SaveGameEntity
{
    //this controls which chests show up on which day
    public List<DailyPrizes> dailyPrizes = new List<DailyPrizes>();
    public int ReplacementItemID = 79;
    public int ReplacementItemNum = 1;

    public static DailyRewardManager Instance
    {
        get { return (DailyRewardManager)Singleton<DailyRewardManager>.mInstance; }
        set { Singleton<DailyRewardManager>.mInstance = value; }
    }

    private DateTime nextRewardDue;
    private int dailyRewardIndex;

    /// <summary>
    /// Returns a zero span rather than a negative one once the due time has passed; both times use
    /// the local clock.
    /// </summary>
    public TimeSpan TimeLeftToNextPrize
    {
        get
        {
            if(nextRewardDue > DateTime.Now)
            {
                return nextRewardDue - DateTime.Now;
            }
            else
            {
                return new TimeSpan(0);
            }
        } 
    }

    public void ClaimDailyReward(int chest)
    {
        if (CanClaimReward())
        {
            BaseItem item = null;
            int quantity = 0;
            GetPrize(chest, ref item, ref quantity);
            Player.Instance.AddItems(item, quantity);
            nextRewardDue = DateTime.Now.AddDays(1);
            dailyRewardIndex++;
        }
    }

    public void GetPrize(int chestIndex, ref BaseItem item, ref int quantity)
    {
        // The claim count wraps over the schedule: with 7 entries, index 9 selects entry 2. An
        // empty schedule throws here.
        DailyPrizes prizes = dailyPrizes[dailyRewardIndex % dailyPrizes.Count];
        item = prizes.prizes[chestIndex].item;
        quantity = prizes.prizes[chestIndex].num;

        // For background prizes onUseCustom1 is read as the background; if the player already has
        // it unlocked, the replacement item and count are given instead.
        if(item.itemType == BaseItem.ItemType.Background && Player.Instance.IsUnlocked((Backgrounds)item.onUseCustom1))
        {
            item = GameModule.Instance.GameItemDatabase.GetItem(ReplacementItemID);
            quantity = ReplacementItemNum;
        }
    }

    public bool CanClaimReward()
    {
        return false; //QA-17509 Daily Chest rewarding is temporarily disabled
    }

    public void InitDefault()
    {
        // A fresh save has the first reward due at once, starting at schedule entry 0.
        nextRewardDue = DateTime.Now;
        dailyRewardIndex = 0;
    }

    public void PreSave() { }

    public void Save(Serialiser serialiser)
    {
        serialiser.SetInt("DailyRewardIndex", dailyRewardIndex);
        serialiser.SetDateTime("NextRewardDue", nextRewardDue);
    }

    public void Load(Serialiser serialiser)
    {
        serialiser.GetDateTime("NextRewardDue", out nextRewardDue);
        serialiser.GetInt("DailyRewardIndex", out dailyRewardIndex, 0);
    }

    public void PostLoad() { }

    //debugging
    public void DEBUG_NextReward()
    {
        // A due time a day in the past makes TimeLeftToNextPrize report zero.
        nextRewardDue = DateTime.Now.AddDays(-1);
    }
}
