/*
 * Builds the per-location advert settings from the advertising CSV config, one AdvertConfigData
 * per row, and lets AdManager look them up by location.
 */
using System.Collections.Generic;
using WelteTix;
using Unibill;
using Unibill.Impl;
using UnityEngine;

public class AdManagerConfig : ConfigMonoBehaviour
{
    List<AdvertConfigData> advertConfigDatas = new List<AdvertConfigData>();
    
    public override ConfigFileType GetConfigFileType()
    {
        return ConfigFileType.AdvertisingConfig;
    }

    public List<AdvertConfigData> AdvertConfigDatas
    {
        get { return advertConfigDatas; }
    }

    public AdvertConfigData GetConfigData(AdvertLocation location)
    {
        // Linear search. If locations are duplicated, the first row wins; a missing location logs
        // an error and returns null.
        foreach (AdvertConfigData configData in advertConfigDatas)
        {
            if (configData.Location == location)
                return configData;
        }

        WelteTix.DebugLog.Error("Couldn't find ad config data for ad location: " + location.ToString(), DebugType.Advertising);
        return null;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void  SetConfig(ConfigFile.CSVData data)
    {
        // Builds billed through the Amazon Appstore read ad sources from column 3 instead of
        // column 2.
        bool isAmazonManaged = Unibiller.BillingPlatform == BillingPlatform.AmazonAppstore;

        // Cleared first so that a reload replaces the rows rather than appending to them.
        advertConfigDatas.Clear();
        for (int i = 0; i < data.numRows; i++)
        {
            AdvertConfigData adConfig = new AdvertConfigData();
            advertConfigDatas.Add(adConfig);

            data.GetEnumValue<AdvertLocation>(0, i, out adConfig.Location);
            data.GetEnumValue<AdvertType>(1, i, out adConfig.AdvertType);
            data.GetEnumListValue<AdvertSource>(isAmazonManaged ? 3 : 2, i, ref adConfig.AdvertSources);
            data.GetIntValue(4, i, out adConfig.TimeFrequency);
            data.GetIntValue(5, i, out adConfig.rewardAmount);
            // Columns 6 to 12 hold one display frequency for each five-level band.
            for (int j = 0; j < AdvertConfigData.NumDisplayFrequencies; j++)
                data.GetIntValue(6 + j, i, out adConfig.DisplayFrequency[j]);
            
            // Restores the saved display counter. PlayerPrefs.GetInt gives 0 when the key is
            // absent, which replaces the -1 field default.
            adConfig.displayCount = PlayerPrefs.GetInt(adConfig.PlayerPrefName);
        }
    }
}
