using UnityEngine;
using System.Collections.Generic;
using WelteTix;

/// <summary>
/// The player's inventory: one GameItemList per item type, saved as packed integers.
/// </summary>
public class GameItems : MonoBehaviour, SaveGameEntity 
{		
	List<GameItemList> gameItemLists = new List<GameItemList>();
	
	private Message	GameItemsChanged;
	
	// Save data identifiers
	List<int> saveDatas = new List<int>();
	string SaveDataIdentifier = "GameItemSaveData";

	
	/// <summary>
	/// Lists are indexed by ItemType value, so one must be created for every type up to NumTypes.
	/// </summary>
	void Awake()
	{
		// We need one seperate item list for each item type to work with placement and udpating on changes
		for(int i=0; i < (int)BaseItem.ItemType.NumTypes; ++i)
		{
			GameObject go = NGUITools.AddChild(gameObject);			
			GameItemList es = go.AddComponent<GameItemList>();
			go.transform.name = ((BaseItem.ItemType)i).ToString();
			gameItemLists.Add(es);
		}
		
		GameItemsChanged = new Message (gameObject, MessageID.GameItemsChanged);
	}
	
	public bool IsOwnedItem(GameItem gameItem)
	{
		// Brutal.. but works
		for (int i=0;i<gameItemLists.Count;i++)
		{
			if (gameItemLists[i].IsOwnedItem(gameItem))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsOwnedItem(BaseItem baseItem)
	{
		if (baseItem == null)
		{
			return false;
		}
		
		GameItemList itemList = GetItemList(baseItem.itemType);

		if (itemList == null)
		{
			return false;
		}

		return itemList.IsOwnedItem(baseItem);
	}

	public GameItem GetOwnedItem(BaseItem baseItem)
	{
		GameItemList itemList = GetItemList(baseItem.itemType);

		if (itemList == null)
		{
			return null;
		}

		return itemList.GetOwnedItem(baseItem);
	}
	
	public bool AddItem(GameItem item)
	{
		GameItemList itemList = GetItemList(item.baseItem.itemType);
		bool result = itemList.AddItem(item);
		// Listeners are told of a change even when the add was refused.
		MessageManager.SendToListeners(GameItemsChanged);
		return result;
	}
	
	public bool Remove(GameItem item)
	{
		// Detached before the stack update; the object is destroyed even if it was not in the
		// list.
		item.transform.parent = null;
		GameItemList itemList = GetItemList(item.baseItem.itemType);
		bool result = itemList.RemoveItem(item);
		GameObject.Destroy(item.gameObject);
		MessageManager.SendToListeners(GameItemsChanged);
		return result;
	}
		
	public int GetNumberOfItemsOwned(GameItem item)
	{
		return GetNumberOfItemsOwned(item.baseItem);
	}

	public int GetNumberOfItemsOwned(BaseItem baseItem)
	{
		GameItemList itemList = GetItemList(baseItem.itemType);

		foreach (KeyValuePair<int, GameItemStack> pair in itemList.gameItemStacks)
		{
			GameItemStack stack = pair.Value;
			// Returns total uses, not copies, for the matching stack; an unknown item gives 0.
			if (pair.Key != baseItem.id16 || stack.items.Count == 0)
			{
				continue;
			}
			return stack.NumUses;
		}
		return 0;
	}	
	
	public GameItemList GetItemList(BaseItem.ItemType itemType)
	{
		// Casting the type to an index; NumTypes or higher is out of range.
		return gameItemLists[(int)itemType];
	}
	
	public List<GameItem> GetAllOwnedItemsOfType(BaseItem.ItemType itemType)
	{
		List<GameItem>	gameItems = new List<GameItem>();
		GameItemList	itemList	= GetItemList(itemType);
		
		Dictionary<int, GameItemStack> stacks = itemList.gameItemStacks;
		foreach (KeyValuePair<int, GameItemStack> pair in stacks)
		{
			GameItemStack stack = pair.Value;
			if (stack.items.Count > 0)
			{
				gameItems.Add(stack.items[0]);
			}
		}
		
		return gameItems;
	}
	
	public void PreSave ()
	{
		// Clear save game items
		saveDatas.Clear();
			
		
		// Get all the gameitems saved data and store it as integerdata,
		foreach (GameItemList itemList in gameItemLists)
		{
			foreach (KeyValuePair<int, GameItemStack> pair in itemList.gameItemStacks)
			{
				GameItemStack stack = pair.Value;
				
				foreach (GameItem item in stack.items)
				{
					// preferably do this in one go
					saveDatas.Add(item.SaveData);
				}
			}
		}
	}
	
	public void InitDefault ()
	{
		// Remove all items
		saveDatas.Clear();

		// Deprecated items are dropped, then gifted unlock items are restored.
		ValidateDatabaseItems();
	}
	
	public void Save (Serialiser serialiser)
	{
		serialiser.SetIntArray(SaveDataIdentifier, saveDatas.ToArray());
	}
	
	public void Load (Serialiser serialiser)
	{
		// Make sure the old items are removed
		saveDatas.Clear();

		int[] newSaveDatas;
		serialiser.GetIntArray(SaveDataIdentifier, out newSaveDatas);
		if (newSaveDatas != null)
		{
			saveDatas.AddRange(newSaveDatas);
		}	
	}
	
	// Initate the gameitem states from the restored saved datas
	public void PostLoad()
	{
		// Make sure old items are removed
		Clear();
		
		// Restore all the gameitems from the game items save data
		foreach (int bid in saveDatas)
		{
			// Drops the uses count and keeps only the 32-bit item id.
			if (GameItemDatabase.FindByID((bid >> 16)) != null)
			{   // Valid item, upack it!
				GameItem newitem = GameItemFactory.Instance.CreateItem(null, bid);
				// Add it to the the base items (Have dynamic slots to add the items, but that would require sorting etc. should be trivial ?)
				AddItem(newitem);
			} else
			{
				Debug.LogWarning("Item in saved inventory does not exist in game item database: "+(bid >> 16));
			}
		}
		
		ValidateDatabaseItems();
	}

	void ValidateDatabaseItems()
	{
		// Remove Deprecated items
		RemoveDeprecatedItems();
		
		// Add any gifted items existing before this item was added to the list!
		Player.Instance.RestoreGiftedUnlockItems();
	}
	
	// Removes any deprecated items from the player
	public void RemoveDeprecatedItems()
	{
		// Collected first, because Remove changes the stacks being enumerated.
		List<GameItem> itemsToRemove = new List<GameItem>();
		foreach (GameItemList itemList in gameItemLists)
		{
			foreach (KeyValuePair<int, GameItemStack> pair in itemList.gameItemStacks)
			{
				GameItemStack stack = pair.Value;
				
				foreach (GameItem item in stack.items)
				{  
					if (item.baseItem.deprecated)
					{
						itemsToRemove.Add(item);
					}
				}
			}			
		}
		
		foreach (GameItem item in itemsToRemove)
		{
			DebugLog.Warning("Removing deprecated item from the users inventory: "+item.baseItem.Name, DebugType.Game);
			Remove(item);
		}
	}
	
	// Explicit clear on all items, also clearing the slots
	public void Clear()
	{
		// Items are gathered before destroying, since stacks are cleared while they are iterated.
		List<GameItem> allItems = new List<GameItem>();
		foreach (GameItemList itemList in gameItemLists)
		{
			foreach (KeyValuePair<int, GameItemStack> pair in itemList.gameItemStacks)
			{
				GameItemStack stack = pair.Value;
				allItems.AddRange(stack.items);
				stack.items.Clear();
			}
			itemList.gameItemStacks.Clear();
		}
		
		// Remove all the objects in the scene, refering to the always existing items
		while(allItems.Count > 0)
		{
			GameItem item = allItems[0];
			allItems.RemoveAt(0);
			GameObject.Destroy(item.gameObject);
		}
	}
}
