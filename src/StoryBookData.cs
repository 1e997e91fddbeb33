/*
 * Loads story book rows from a CSV config into one record per page, and groups pages by unlock
 * group into min/max page ranges. For each row, SetConfig reads the page number and page type, the
 * journal items for sticker and colouring pages, the localized text and the unlock group.
 * UnlockedPages widens its range as pages are added and checks containment against the range only.
 */
using UnityEngine;
using System.Collections.Generic;
using WelteTix;

public enum BookPageType
{
	Intro,
	ChapterTitle,
	Stickers,
	ComingSoon,
	Colouring,
	Trace
}

public class StoryBookLevelData
{
	public int page;
	public string bookText;
	public int unlockGroup = -1;
	/// <summary>
	/// Four journal item ids, read only for Stickers or Colouring pages; other pages keep zeros.
	/// </summary>
	public int[] journalItems = new int[4];

	public BookPageType bookPageType; 


}

public class UnlockedPages : System.IEquatable< UnlockedPages >
{
	/// <summary>
	/// The bounds start inverted so the first AddLevel sets both; with no level added, Contains is
	/// false for every value.
	/// </summary>
	int pageMin = int.MaxValue;
	int pageMax = int.MinValue;


	public void AddLevel( int level )
	{
		pageMin = Mathf.Min( pageMin, level );
		pageMax = Mathf.Max( pageMax, level );
	}

	/// <summary>
	/// Equal when both bounds match; pages in between are not tracked, so pages 1 and 5 equal pages
	/// 1, 3 and 5.
	/// </summary>
	public bool Equals(UnlockedPages cf)
	{
		if (cf == null)
			return false;
		return this.pageMin == cf.pageMin && this.pageMax == cf.pageMax;
	}

	public bool Contains( int level )
	{
		return ( level >= pageMin && level <= pageMax );
	}

	public int PageMin { get { return pageMin; } }
	public int PageMax { get { return pageMax; } }
}

public class StoryBookData : ConfigMonoBehaviour 
{
	public Dictionary<int, StoryBookLevelData> MapDataDict = new Dictionary<int, StoryBookLevelData>();
	/// <summary>
	/// Not recreated in SetConfig; each load adds its pages into the existing ranges.
	/// </summary>
	public Dictionary<int, UnlockedPages> dictUnlockGroup = new Dictionary< int, UnlockedPages>();

	public override ConfigFileType GetConfigFileType() { return ConfigFileType.StoryBookDataConfig; }
	protected override void SetConfig(ConfigFile.CSVData data)
	{
		MapDataDict = new Dictionary<int, StoryBookLevelData>();
		for (int i = 0; i < data.numRows; i++)
		{
			StoryBookLevelData mapData = new StoryBookLevelData();
			mapData.page = 1;
			data.GetIntValue(0, i, out mapData.page);
			// Columns read: 0 page, 1 to 4 journal items, 7 page type, 8 unlock group.
			data.GetEnumValue< BookPageType >( 7, i, out mapData.bookPageType );

			// Only get journal items if either of the sticker or colouring types are specified
			if (mapData.bookPageType == BookPageType.Stickers || mapData.bookPageType == BookPageType.Colouring) {
				data.GetIntValue (1, i, out mapData.journalItems [0]);
				data.GetIntValue (2, i, out mapData.journalItems [1]);
				data.GetIntValue (3, i, out mapData.journalItems [2]);
				data.GetIntValue (4, i, out mapData.journalItems [3]);
			}

			// Use the page number to get the localised text
			string textKey = "BOOK_PAGE_" + mapData.page;
			// Page 12 uses key BOOK_PAGE_12; a page without a localization entry gets empty text.
			mapData.bookText = Localization.Exists(textKey) ? Localization.Get(textKey) : string.Empty;

			data.GetIntValue(8, i, out mapData.unlockGroup);

			if ( !dictUnlockGroup.ContainsKey(mapData.unlockGroup) )
			{
				dictUnlockGroup.Add( mapData.unlockGroup, new UnlockedPages() );
			}

			// Every row widens its group's range, including a row whose page turns out to be a
			// duplicate below.
			dictUnlockGroup[ mapData.unlockGroup ].AddLevel( mapData.page );


			if (!MapDataDict.ContainsKey(mapData.page))
				MapDataDict.Add(mapData.page, mapData);
			else Debug.LogError("Duplicate level key " + mapData.page + " in map data config file!");
		}
	}
}
