/*
 * Loads the daily reward CSV into DailyRewardManager's prize list. The list is cleared first, and
 * each row becomes one DailyPrizes set holding four prizes.
 */
using System.Collections.Generic;

[RRAttribute.Dontsobfus]
public class DailyRewardConfig : ConfigMonoBehaviour
{
    public override ConfigFileType GetConfigFileType()
    {
        return ConfigFileType.DailyRewards;
    }

    protected override void SetConfig(ConfigFile.CSVData data)
    {
        List<DailyPrizes> prizes = DailyRewardManager.Instance.dailyPrizes;
        prizes.Clear();

        // create a set of prizes for each row, one prize per pair of columns
        for (int i = 0; i < data.numRows; i++)
        {
            DailyPrizes dp = new DailyPrizes();
            prizes.Add(dp);

            for (int j = 0; j < 4; j++)
            {
                Prize p = new Prize();
                // Prize j reads its item ID from column 2j and its count from column 2j+1. For
                // example, prize 2 uses columns 4 and 5.
                int column = (j * 2);
                int itemID = -1;
                data.GetIntValue(column + 0, i, out itemID);
                data.GetIntValue(column + 1, i, out p.num);

                p.item = GameModule.Instance.GameItemDatabase.GetItem(itemID);

                dp.prizes[j] = p;
            }
        }
    }
}
