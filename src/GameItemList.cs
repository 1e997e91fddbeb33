using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owned copies of one catalogue item, keyed by its id16.
/// </summary>
public class GameItemStack
{
	int id16;
	public List<GameItem> items = new List<GameItem>();
	
	public GameItemStack(BaseItem baseItem)
	{
		id16 = baseItem.id16;
	}
	
	public int NumUses
	{
		get {
			// Sum of uses over all copies; non-consumable copies add whatever usesRemaining they
			// hold.
			int numUses = 0;
			foreach (GameItem item in items)
			{
				numUses += item.usesRemaining;
			}
			return numUses;
		}
	}
	
	public bool AddItem(GameItem item)
	{
		// Items with a different id16 are refused.
		if (item.baseItem.id16 != id16)
		{
			return false;
		}
		// Append it if the stack limit allows
		if (item.baseItem.stackLimit <= 0 || items.Count < item.baseItem.stackLimit)
		{
			items.Add(item);
			return true;
		}
		return false;
	}
}

/// <summary>
/// Owned items of one item type, grouped into stacks by id16.
/// </summary>
public class GameItemList : MonoBehaviour
{
	// The items partitioned out into seperate "stacks" so we can easily find how many of each type are avaliable
	public Dictionary<int, GameItemStack> gameItemStacks = new Dictionary<int, GameItemStack>();
		
	public bool IsOwnedItem(GameItem item)
	{
		GameItemStack stack = GetItemStack(item.baseItem, false);
		if (	(stack == null)
			|| 	(stack.items == null) 
			||	(stack.items.Count == 0))
		{
			return false;
		}

		return (stack.items.Contains(item));
	}

	public bool IsOwnedItem(BaseItem baseItem)
	{
		GameItemStack stack = GetItemStack(baseItem, false);
		if (	(stack == null)
			|| 	(stack.items == null) 
			||	(stack.items.Count == 0))
		{
			return false;
		}

		for (int i=0;i<stack.items.Count;i++)
		{
			if (stack.items[i].baseItem.id16 == baseItem.id16)
			{
				return true;
			}
		}
		return false;
	}

	public GameItem GetOwnedItem(BaseItem baseItem)
	{
		GameItemStack stack = GetItemStack(baseItem, false);
		if (	(stack == null)
			|| 	(stack.items == null) 
			||	(stack.items.Count == 0))
		{
			return null;
		}

		for (int i=0; i<stack.items.Count; i++)
		{
			if (stack.items[i].baseItem.id16 == baseItem.id16)
			{
				return stack.items[i];
			}
		}
		
		return null;
	}
	
	public bool AddItem(GameItem item)
	{
		if (item == null)
		{
			return false;
		}
		
		GameItemStack stack = GetItemStack(item.baseItem, true); // get or create the item stack
        bool result = stack.AddItem(item);
        if (result)
            item.transform.parent = transform;
        return result;
	}
	
	public bool RemoveItem(GameItem item)
	{
		GameItemStack stack = GetItemStack(item.baseItem, false);
		if (stack == null)
		{
			Debug.Log ("No such items exist to be removed remove");
			return false;	// Can't remove it from here because there is no such id in this list - does not contain it!
		}
		
		// Removal uses GameItem equality, which compares base items, so any copy of the same item
		// may be the one removed.
		bool result = stack.items.Remove(item);
		if (!result)
		{
			Debug.LogError("Failed to remove game item from stack");
			return false;
		}
		
		if (stack.items.Count == 0)
		{
			// Remove the stack if it is empty to preserve memory on iphone, there might be a lot of these in a game
			gameItemStacks.Remove(item.baseItem.id16);
		}
		
		return true;
	}	

	GameItemStack GetItemStack( BaseItem baseItem, bool createIfNeeded)
	{
		if ( gameItemStacks.ContainsKey(baseItem.id16) )
		{
			return gameItemStacks[baseItem.id16];
		}
		
		if (createIfNeeded)
		{
			GameItemStack newStack = new GameItemStack(baseItem);
			gameItemStacks[baseItem.id16] = newStack;
			return newStack;
		}
		else
		{
			return null;
		}
	}
}
