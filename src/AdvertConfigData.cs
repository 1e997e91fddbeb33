/*
 * Defines the advert locations and the settings row for each one, including how often an ad shows
 * by player level and which ad sources serve it. Enumerating a row yields AdManager's source
 * components for its listed sources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum AdvertLocation
{
    ShopScreenGem = 0,
    ShopScreenGold,
    QuestsScreen,
    GameMainMenuScreen,
    DailyDealScreen,
    WorldMapScreen,
    PostGameAd,
    CharacterMinigameFinishPointsBoost,
    /// <summary>
    /// Count is not a location; AdManager's loops run from 0 up to it.
    /// </summary>
    Count,
};

[Serializable]
public class AdvertConfigData : IEnumerable
{
    public static int NumDisplayFrequencies = 7;
    
    public AdvertLocation    Location;
    public AdvertType        AdvertType;
    public List<AdvertSource> AdvertSources = new List<AdvertSource>();

    public int TimeFrequency;//In minutes
    public int rewardAmount; //For reward videos the amount the player m8 get
    public int[] DisplayFrequency = new int[NumDisplayFrequencies];
    /// <summary>
    /// Replaced from PlayerPrefs when the config is loaded.
    /// </summary>
    public int displayCount = -1; 

    int GetDisplayFrequency(int level)
    {
        // Each band of five levels shares one entry, and the last entry covers every level beyond.
        // Level 12 reads index 2; level 47 gives 9, which is clamped to 6.
        int levelCategory = level / 5;
        levelCategory = Math.Min(levelCategory, NumDisplayFrequencies - 1);

        return DisplayFrequency[levelCategory];
    }

    public bool GetShouldDisplay(int level, bool incrementCount)
    {
        int displayFrequency = GetDisplayFrequency(level);
        if (displayFrequency == 0)
            return false;

        // Uses the count from before the increment. With frequency 3 and count 0, this call
        // displays and stores 1, the next two calls do not display, and the fourth (count 3) does.
        // A frequency of 0 never displays.
        bool finallyDisplay = displayCount % displayFrequency == 0;
        if (incrementCount)
        {
            displayCount++;
            PlayerPrefs.SetInt(PlayerPrefName, displayCount);
            PlayerPrefs.Save();
        }
            
        return finallyDisplay;
    }

    public string PlayerPrefName
    {
        get
        {
            return string.Format("AdConfigData_{0}", Location.ToString());
        }
    }

    public IEnumerator GetEnumerator()
    {
        foreach (AdvertSource advertSource in AdvertSources)
        {
            if (advertSource == AdvertSource.None)
                continue;

            // None entries are skipped. The yielded AdvertBase may still be null for a source
            // AdManager has not initialised.
            yield return AdManager.Instance.GetAdBase(advertSource);
        }
    }
}
