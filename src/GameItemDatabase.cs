using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one catalogue of items; several can exist in a scene and are told apart by databaseID.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("PocketShrek/Game Item Database")]
public class GameItemDatabase : MonoBehaviour
{
	// All databases in the scene
	static GameItemDatabase[] mList;

	/// <summary>
	/// The cached list is rebuilt on the next access after any database is enabled or disabled.
	/// </summary>
	static bool mIsDirty = true;

	public int databaseID = 0;

	public List<BaseItem> items = new List<BaseItem>();

	// Use this for serach inside databases
	public static GameItemDatabase[] list
	{
		get
		{
			if (mIsDirty)
			{
				mIsDirty = false;
				mList = Object.FindObjectsOfType(typeof(GameItemDatabase)) as GameItemDatabase[];
			}
			return mList;
		}
	}

	void OnEnable () { mIsDirty = true; }
	void OnDisable () { mIsDirty = true; }

	// Returns the baseitem in this database with the specified 16 bit ID
	public BaseItem GetItem (int id16)
	{
		for ( int i=0 ; i < items.Count ; ++i)
		{
			BaseItem bsitem = items[i];
			if (bsitem.id16 == id16)
			{
				return bsitem;
			}
		}
		
		return null;
	}

	public static int GetDatabaseItemCount(int dbID)
	{
		for( int i=0 ; i < list.Length ; ++i )
		{
			GameItemDatabase db = list[i];
			if(db.databaseID == dbID)
			{
				return db.items.Count;
			}
		}

		// -1 means no database has this id.
		return -1;
	}

	public static int GetDatabaseItemCount(BaseItem.ItemType itemType)
	{
		return GetItemsByType(itemType).Count;
	}

	static GameItemDatabase GetDatabase(int dbID)
	{
		for( int i=0 ; i < list.Length ; ++i )
		{
			GameItemDatabase db = list[i];
			if(db.databaseID == dbID)
			{
				return db;
			}
		}

		return null;
	}

	// Returns the first base items that has this id 16 bit number in it's right most 16 bits and that has this databaseid in it's left most 16 bits
	public static BaseItem FindByID (int id32)
	{
		// The upper 16 bits choose the database, the lower 16 the item. 0x00010005 is database 1,
		// item 5.
		GameItemDatabase db	= GetDatabase(id32 >> 16);
		
		return db != null ? db.GetItem(id32 & 0xFFFF) : null;
	}
    
	// Find and return a base item by an exact name match
	public static BaseItem FindByName (string exact)
	{
		for (int i = 0; i < list.Length; ++i)
		{
			GameItemDatabase db	= list[i];
			
			for (int j = 0; j < db.items.Count; ++j)
			{
				BaseItem bsitem = db.items[j];
				
				if (bsitem.Name == exact)
					return bsitem;
			}
		}
		
		return null;
	}
    
	// Finds and returns the 32 bit ID of the item. Sure you could write this better and quicker, but that wouldn't make it more readable and maintainable and that is what I care about right now!
	public static int FindItemID( BaseItem item )
	{
		for (int i=0 ; i < list.Length ; ++i)
		{
			GameItemDatabase db	= list[i];

			if (db.items.Contains(item))
			{
				// Inverse of FindByID: database 2, id16 7 gives 131079. Assumes id16 fits in 16
				// bits.
				return (db.databaseID << 16) | item.id16;
			}
		}
		
		// -1 means the item is in no loaded database.
		return -1;		
	}
	
	
	public static BaseItem FindItemByInAppPurchaseID( string inAppPurchaseID )
	{
		// All id strings in unibiller and store are set as lower cases - this way we can easile compare
		string StoreID = inAppPurchaseID.ToLowerInvariant();
		
		for (int i=0;i<list.Length;i++)
		{
			GameItemDatabase db = list[i];
			
			foreach (BaseItem bitem in db.items) 
			{   // Need to do a lowercase comparison, items are set to lowercase in this game
				// The stored ID is not lowercased here, so only IDs already written in lowercase
				// match.
				if (bitem.isInAppPurchase && bitem.inAppPurchaseID == StoreID)
				{
					return bitem;
				}
			}			
		}
		
		return null;
	}
	
	public static List<BaseItem> FindNewItemsForLevel (int level)
	{
		List<BaseItem> found = new List<BaseItem>();
		
		for (int i = 0; i < list.Length; ++i)
		{
			GameItemDatabase db	= list[i];
			
			for (int j = 0; j < db.items.Count; ++j)
			{
				BaseItem bsitem = db.items[j];
				// Only an exact level match counts; levels that were skipped are not included.
				if ((bsitem.unlockLevel == level) // when player reaches a certain level
				    && !bsitem.deprecated // ignore deprecated items
				    && bsitem.itemType != BaseItem.ItemType.Stickers) // ignore stickers
					found.Add(bsitem);
			}
		}

		return found;
	}

	public static List<BaseItem> GetItemsByType (BaseItem.ItemType itemType)
	{
		List<BaseItem> found = new List<BaseItem>();
		foreach (GameItemDatabase db in list) {
			foreach (BaseItem bsitem in db.items) {
				if (bsitem.itemType == itemType && !bsitem.deprecated) {
					found.Add(bsitem);
				}
			}
		}
		return found;
	}
	
		public static List<BaseItem> GetItemsByVendor (VendorType vendorType)
	{
		List<BaseItem> found = new List<BaseItem>();
		foreach (GameItemDatabase db in list) {
			foreach (BaseItem bsitem in db.items) {
				if (bsitem.vendorType == vendorType && !bsitem.deprecated) {
					found.Add(bsitem);
				}
			}
		}
		return found;
	}
	
	public static List<BaseItem> GetGiftedOnUnlockItems (int uptoLevel)
	{
		List<BaseItem> found = new List<BaseItem>();
		foreach (GameItemDatabase db in list) {
			foreach (BaseItem bsitem in db.items) {
				if (bsitem.GiftItemOnUnlock && bsitem.unlockLevel <= uptoLevel  && !bsitem.deprecated) {
					found.Add(bsitem);
				}
			}
		}
		return found;
	}
}
