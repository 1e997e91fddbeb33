/*
 * Fills one leaderboard row's labels and picture from an entry and its rank.
 */
using UnityEngine;

public class HighScoreTableEntry : MonoBehaviour
{
    public UILabel rank;
    public UITexture image;
    public UILabel playerName;
    public UILabel score;

    public void Set(LeaderBoardEntry entry, int rankPosition)
    {
        // Ordinal turns 2 into "2nd" and 12 into "12th".
        rank.text = rankPosition.Ordinal();
        image.mainTexture = entry._texture;
        playerName.text = entry._name;
        score.text = entry._score.ToString();
    }
}
