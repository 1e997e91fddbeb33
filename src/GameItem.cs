using System;
using System.Collections.Generic;
using UnityEngine;
using WelteTix;

/// <summary>
/// One owned copy of a catalogue item; it refers to its BaseItem through a 32-bit id of database
/// and item.
/// </summary>
public class GameItem : MonoBehaviour, IComparable<GameItem>, IEquatable<GameItem>
{    
    // All types of rejects
    public enum RejectGameItemReason
    {
        WrongCharacter,

        ItemNotUsefull,  // character is already full, dragging items after satisfaction bar is full etc
        ItemNotEquipable, // Rare

        DroppedOutsideMouth, // Dropped it outside the mouth 
    }
    
	private BaseItem mBaseItem = null;
	private int baseItemID = -1;
	
	// How many uses the player has left on this item.
	// 0 is none too - remove item!
	public int usesRemaining = 0;


	#region IComparable implementation
	/// <summary>
	/// Copies of the same item sort with more uses remaining first; different items sort by higher
	/// purchaseCost first.
	/// </summary>
	public int CompareTo (GameItem cf)
	{
		// We want to highlight and put the most recently added item on topp, so first compare if this is a new item added - would have the max number of usesremaining?
		if (baseItem.id16 == cf.baseItem.id16)
		{
			if (usesRemaining < cf.usesRemaining) {
				return 1;
			}
			if (usesRemaining > cf.usesRemaining) {
				return -1;
			}
			return 0;
		}
		
		// Most first
		if (baseItem.purchaseCost < cf.baseItem.purchaseCost)
			return 1;
		
		// Least last
		if (baseItem.purchaseCost > cf.baseItem.purchaseCost)
			return -1;

		return 0;
	}
	#endregion
	#region IEquatable implementation
	public bool Equals (GameItem other)
	{
		if (other == null)
		{
			return false;
		}

		// Uses BaseItem equality, which compares id16.
		return this.baseItem == other.baseItem;
	}
	#endregion

	public BaseItem baseItem
	{
		get {
			if (mBaseItem == null)
			{
				// Resolved lazily and cached; it stays null while baseItemID is -1 or unknown.
				mBaseItem = GameItemDatabase.FindByID(baseItemID);
			}
			return mBaseItem;
		}
	}
	
	/// <summary>
	/// Returns false when the id matches no database item. After the first successful lookup the id
	/// can no longer be changed.
	/// </summary>
	public bool SetBaseItem(int itemID)
	{
		if (mBaseItem == null)
		{
			// A new game item?
			baseItemID = itemID;
			return(baseItem != null);
		}
		else
		{
			// Changing an existing game items baseitem ID?
			Debug.LogError("Base item already exist, are we trying to change this game item?");
			return true;
		}
	}
	
	public bool CanUseItem()
	{
		// Look up what character this game item is assosciated with and send a message to the game module to load the proper character
		Character character = GameModule.CurrentCharacter;
		Backgrounds background = CustomizationManager.Instance.CurrentBackgroundType;
		
		if (!CanUse(character, background))
		{
			Debug.Log("Character can't use this item");
			MessageManager.SendToListeners(new Message(gameObject, MessageID.OnRejectItem, RejectGameItemReason.WrongCharacter.ToString()));
			return false;
		}	
		
		// An exhausted consumable is dropped from the player's items and the use is rejected.
		if(IsConsumable && usesRemaining == 0)
		{
			Debug.LogWarning("Consumable item should have been removed");
			Player.Instance.gameItems.Remove(this);
			
			MessageManager.SendToListeners(new Message(gameObject, MessageID.OnRejectItem));
			return false;
		}
		
		// Food item special cases
		if (baseItem.IsFood)
		{
		    if (!character.IsItemUseful(baseItem))
		    {
		        Debug.Log("Item not usefull!");
		        
		        MessageManager.SendToListeners(new Message(gameObject, MessageID.OnRejectItem, RejectGameItemReason.ItemNotUsefull.ToString()));
		        return false;
		    }			    
		}
		return true;
	}

	public bool UseItem()
	{	
		DebugLog.Info("GameItem.UseItem()", DebugType.Game);
		
		if (!CanUseItem())
		{
			return false;
		}
		
		Character character	= GameModule.CurrentCharacter; // Pinhole from below
		
		// Rewards are given before uses are decremented, so the last use still pays out.
		baseItem.GivePlayerRewards();
		baseItem.GiveCharacterRewards(character);

		Player.Instance.HasUsedItem(baseItem.id16);        
		
		if (IsConsumable)
		{
			// Removing the item destroys its GameObject, so the messages below still send a
			// gameObject that is being destroyed at frame end.
			if (--usesRemaining == 0)
			{
				Player.Instance.gameItems.Remove(this);
			}
		}
		
		// Ok we are all good, then fire a message?
		// If it is not consumable we need not fire GameItemsReady
		if (IsConsumable)
		{
			MessageManager.SendToListeners(new Message(gameObject, MessageID.GameItemsChanged));
		}
		
		// Check all plugins for a listener of this item
		MessageManager.SendToListeners(new Message(gameObject, MessageID.GameItemObjectUsed, baseItem.id16)); // Generic listeners in the game
		if (baseItem.actions.Count > 0)
		{
			MessageManager.SendToListeners(new Message(gameObject, MessageID.OnConsumeItemDoAction, baseItem.id16));	// Special in-game actions listeners
		}
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("ItemID",  																	baseItem.id16.ToString());
		parameters.Add("ItemType",  																baseItem.itemType.ToString());
		parameters.Add("ItemDescLocalizationStr",  													baseItem.nameStrID);
		MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.UseItem, parameters, true);
		
		// any additional actions defined for the GameItem Data being used would be executed by the
		// consumer of the message: Actors in the Game are interesting, they are set with Basic and Specific actions
		
		// End of the game item use case

		// Other use case would have the object dropped in the basket in shop, prizes etc
		// progress and reward messages may be required to raise for other use cases !
		if (Player.Instance != null)
		{
			Player.Instance.SetItemAsUsed(baseItem.id16);
		}
		
		return true;
	}
	
	public bool IsConsumable
	{
		get {
			return baseItem.IsConsumable;			
		}
	}

	// Should see if item can be used based on gamestate and usablility flags from BaseItem
	// Interface methods to base item
	public bool CanUse(Character character, Backgrounds background)
	{
		return baseItem.CanUse(character, background);
	}
	
	// Packs the base item ID and the remaining uses into a single integer for saving
	public int SaveData {
		get {
			// A negative count would borrow from the id bits, so it is clamped to zero.
			if (usesRemaining < 0)
			{
				DebugLog.Warning("Invalid value for uses remaining", DebugType.Game);
				usesRemaining = 0;
			}
			
			int bid = baseItemID << 16;
			bid += usesRemaining;					
			return bid;
		}
	}
}
