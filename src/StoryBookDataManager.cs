/*
 * Answers questions about storybook pages from storyBookData: the highest page number, the first
 * incomplete sticker or colouring page, its unlock group, and which journal items can still be
 * awarded. A page is complete when every slot of its four journal item slots that is not -1 holds
 * an item in Player.Instance.JournalItems. GetAwardableJournalItems, used when a quest completes,
 * gathers unowned items from the pages of the current unlock group and drops any already queued as
 * awards.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class StoryBookDataManager : Singleton<StoryBookDataManager>
{
	public static StoryBookDataManager Instance
	{
		get { return mInstance as StoryBookDataManager; }
		set { mInstance = value; }
	}

	public StoryBookData storyBookData;
	
	bool hasCollectedStickers = false;


	/// <summary>
	/// Caches the highest page number; -1 means not yet computed, and any result of zero or below
	/// is recomputed on each call.
	/// </summary>
	int highestPage = -1;

	//return the highest numbered page in the map data
	public int GetHighestPageNumber()
	{
		if( highestPage > 0 ) return highestPage;

		foreach( KeyValuePair<int,StoryBookLevelData> pair in storyBookData.MapDataDict ){
			if( pair.Key > highestPage ){
				highestPage = pair.Key;
			}
		}
		return highestPage;
	}

	public int GetFirstIncompleteJournalPage()
	{
		int highestPage = GetHighestPageNumber();
		// Pages are checked from 1 up to, not including, the highest page, which is returned when
		// no earlier page qualifies.
		for( int i = 1; i < highestPage; i++ ){
			if( !IsPageCompleted( i ) ){
				if( GetPageData( i ).bookPageType == BookPageType.Stickers || GetPageData( i ).bookPageType == BookPageType.Colouring ){
					return i;
				}
			}
		}
		return highestPage;
	}

	public int GetFirstIncompleteJournalPageForPresentation( List< int > presentationItems )
	{
		int highestPage = GetHighestPageNumber();
		for( int i = 1; i < highestPage; i++ ){
			if( !IsPageCompleted( i ) ){
				if( GetPageData( i ).bookPageType == BookPageType.Stickers || GetPageData( i ).bookPageType == BookPageType.Colouring ){
					StoryBookLevelData pageData = GetPageData( i );
					// Each page has four journal slots; -1 marks an empty slot.
					for( int j = 0; j < 4; j++ ){
						int journalItem = pageData.journalItems[j];
						if( journalItem != -1 && presentationItems.Contains( journalItem ) ){
							return i;
						}
					}
				}
			}
		}
		return highestPage;
	}

	public UnlockedPages GetCurrentUnlockedPages()
	{
		int curPage = GetFirstIncompleteJournalPage();
		// Returns the unlock group containing the current page, or null if no group does.
		foreach( KeyValuePair<int,UnlockedPages> pair in storyBookData.dictUnlockGroup ){
			if( pair.Value.Contains( curPage ) ){
				return pair.Value;
			}
		}
		return null;
	}

	public StoryBookLevelData GetPageData( int page )
	{
		StoryBookLevelData levelData = null;

		// Returns null and logs when the page is missing from the map data.
		bool isGetSuccess = storyBookData.MapDataDict.TryGetValue( page, out levelData );
		if( !isGetSuccess )
			Debug.Log( "Can't find map level " + page );

		return levelData;
	}

	public bool IsPageCompleted( int page )
	{
		StoryBookLevelData pageData = GetPageData( page );
		for( int i = 0; i < 4; i++ ){
			int journalItem = pageData.journalItems[i];
			if( journalItem != -1 && !Player.Instance.JournalItems.Contains( journalItem ) ){
				return false;
			}
		}
		return true;
	}

	public List<int> GetAwardableJournalItems()
	{
		List<int> returnItems = new List<int>();
		UnlockedPages unlockedPages = GetCurrentUnlockedPages();
		// The range is inclusive: PageMin 3 and PageMax 5 check pages 3, 4 and 5.
		for( int i = unlockedPages.PageMin; i <= unlockedPages.PageMax; i++ ){
			StoryBookLevelData storyBookLevelData = GetPageData( i );
			for( int j = 0; j < 4; j++ ){
				if( storyBookLevelData.journalItems[j] != -1 ){
					BaseItem baseItem = GameItemDatabase.FindByID( storyBookLevelData.journalItems[j] );
					if( baseItem != null ) {
						if( !Player.Instance.gameItems.IsOwnedItem( baseItem ) ){
							returnItems.Add( baseItem.id16 );
						}
					} else {
						Debug.LogWarning( "Could not find journal item id: " + storyBookLevelData.journalItems[j] );
					}
				}
			}
		}
		// exclude what Awards Queues already have
		foreach (var queuedItemID in Player.Instance.QueuedAwards)
		{
			if(returnItems.Contains(queuedItemID))
			{
				// Each queued award removes one matching entry from the result.
				returnItems.Remove(queuedItemID);
			}
		}
		return returnItems;
	}

}
