/*
 * Fills a five-row pooled table from a leaderboard for one minigame. It rebuilds the same table
 * when friend details arrive.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniGameHighScoreTable : MonoBehaviour
{
	public HighScoreTableEntry highScoreTableEntryPrefab;

    public UITable table;
    public UIScrollView scrollView;

    /// <summary>
    /// Remembered so that a refresh after friend details arrive shows the same minigame again.
    /// </summary>
    private Actions currentAction;

    private List<HighScoreTableEntry> tableEntries = new List<HighScoreTableEntry>();


    
    void Awake()
    {
        // The handler is found by its name string; OnDestroy removes every listener on this
        // object.
        MessageManager.RegisterListener(new Listener(MessageID.OnSocialFetchedFriendDetails, gameObject, "OnSignedInFacebook"));
    }

    void OnDestroy()
    {
        MessageManager.UnregisterListeners(gameObject);
    }

    void OnSignedInFacebook()
    {
        RefreshTable();
    }

    void RefreshTable()
    {
        SetLeaderBoard(currentAction);
    }


    public void SetLeaderBoard(Actions miniGame)
    {
        currentAction = miniGame;

        ClearTable();
        int rank = 1;
        List<LeaderBoardEntry> entries = LeaderBoards.GetLeaderBoardMiniGame(miniGame);

        foreach (LeaderBoardEntry entry in entries)
        {
            HighScoreTableEntry highScoreEntry = GetHighScoreEntry();

            if (highScoreEntry != null)
            {
                highScoreEntry.Set(entry, rank);
                rank++;
            }
            else
            {
                // A null result means all pooled rows are in use, so entries after the fifth are
                // dropped.
                break;
            }
        }

        table.Reposition();
		scrollView.ResetPosition();
    }


    /// <summary>
    /// Creates the pool on first use, then activates and returns the first inactive row. It returns
    /// null when every row is active.
    /// </summary>
    HighScoreTableEntry GetHighScoreEntry()
    {
        if (tableEntries.Count == 0)
        {
            CreateTableEntries();
        }

        foreach(HighScoreTableEntry o in tableEntries)
        {
            if (NGUITools.GetActive(o.gameObject) == false)
            {
                NGUITools.SetActive(o.gameObject, true);

                return o;
            }
        }

        return null;
    }


    void CreateTableEntries()
    {
        // This fixed pool size is the largest number of rows the table can show.
        int tableSize = 5;

        for (int i = 0; i < tableSize; i++)
        {
            HighScoreTableEntry tmp = NGUITools.AddChild(table.gameObject, highScoreTableEntryPrefab.gameObject).GetComponent<HighScoreTableEntry>();

            NGUITools.SetActive(tmp.gameObject, false);

            tableEntries.Add(tmp);
        }
    }



    void ClearTable()
    {
        foreach(HighScoreTableEntry o in tableEntries)
        {
            NGUITools.SetActive(o.gameObject, false);
        }
    }
}
