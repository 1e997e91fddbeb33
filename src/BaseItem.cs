using UnityEngine;
using System;
using System.Collections.Generic;
using WelteTix;

/// <summary>
/// Catalogue entry for one item; identity is id16 alone, so Equals ignores every other field.
/// </summary>
[System.Serializable]
public class BaseItem : IComparable<BaseItem>, IEquatable<BaseItem>
{
	public enum ItemType
	{
		/// <summary>
		/// Item types index GameItems' per-type lists, so a new type must go before NumTypes or it
		/// gets no list.
		/// </summary>
		NotSet = 0,
		MiniGameObjects,		// Sandwich dust, sleep, fans, heaters, toaster
		Food,					// Apples, etc
		BonusFood,				// Sweet corn, milk
		Potions,				// Mood retore, revive, add energey
		UnlocksFeature,			// Galary, 
		IAPurchase, 			// Gem packs, 
		PurchaseCurrency, 		// Gems, gold, energy,
		Background,				// Backgrounds
		Stickers,				// Stickers
		Social, 				// Share, 
		MatchTiles,				// Match Tiles quest
		MatchTilesAlternate,	// When animal match is complete
		Badges,					// Badges awardded for achievements
		Postcard, 				// Postcard (Non-printable)
		Print, 					// Prints (Printable)
		Colouring, 				// Colouring Pages
		Paints,					// Paints, can be used in colouring, 
		Stamps,					// Stamps that can be used on the colouring pages
		NumTypes
	};
	
	/// <summary>
	/// Shared zero span returned whenever no cooldown time is left.
	/// </summary>
	private static  TimeSpan zeroSpan = new TimeSpan(0);
	
	public int id16;
	
	public ItemType	itemType;		// Type for default behaviour
	
	public string nameStrID;		// token StrID for translation
	public string descriptionStrID;	// token StrID for translation
	
	public UIAtlas iconAtlas;		// only used in the game for icon 
	public string iconName;			// Texture is resolved at editor time
	
	public Texture2D iconTexture;	// fetched from the above params at editor ex: UIUtilities.GetTexture(baseItem.iconName, baseItem.iconAtlas);

	// Player colouring config
	public PaintCraft.Canvas.Configs.ColoringPageConfig colouringConfig;
	
	// About the item
	public int maxAllowed;			// Maximum number the can be owned at any time
	
	// Purchasing the item with default currency or free if the item is not set as pending for purchase
	public int purchaseCost;		// How much this item costs in credits - 0 if it is free or an IAPurchase
	public CurrencyTypes purchaseCurrency;	// The currency type used for making non-gem purchases
	
	public int purchaseCooldown;	// Cooldown time between purchases in seconds (applies to IAP as well - to give users time to use items)
	public int purchaseEarlyCost;	// How much does it cost in Gems to skip the cooldown
	public CurrencyTypes purchaseEarlyCurrencyType;	// The currency type used for making paid early comeback - currently only gems
	
	public VendorType vendorType	= VendorType.NotSet;	// If vendor only item
	public int unlockLevel;			// Level player needs to reach to be able to purchase the item
	
	public int hideUntilLevel;		//	Don't show the item in the vendor until this level.
									//  0 - always show it (as long as the player is at appropriate unlock level...)
									
	// Player gift items
	public int rewardGold;
	public int rewardGems;
	public int rewardEnergy;
	public int rewardFood;
	public int rewardCharacter1;
	
	// Reference to VO sound file for this item.  VO script copied into Notes field of this item in editor
	public AudioClip[] voClips;		// Game Dev only: This Lists the sounds used for Record VO
	private string voString			= null;	// Actor: Script for recording (Converted from array of Audioclips)
	
	// For other non-character/artist specific functions
	public int onUseCustom1;
	
	public Color onUseCustom2;
	
	// Appearance and Placement rules
	public List<CharacterType> usableCharacters = new List<CharacterType>();	// Initialised to default list in constructor to ensure no null list
	public List<Actions> actions 				= new List<Actions>();			// Initialised to default list in constructor to ensure no null list
	
	public List<Backgrounds> usableBackgrouds	= new List<Backgrounds> { Backgrounds.Any };	// Initialised to default list in constructor to ensure no null list
	
	public int numUses				= 0;			// How many can the user use before item is consumed // -1 = Infinite
	public int stackLimit 			= 0;			// How many copies of item player can have, 0 for infinity

	public int vendorOrder 			= 0;			// To order the items in vendor
	
	public bool comingSoon			= false;		// Shows the item with a "Coming soon" description. 
	public bool consumeOnAquire		= false;		// Takes the purchasecost and put the item directly in use (Used for one-time buy consumables like avatars)
	public bool deprecated			= false;		// Deprecated? Only here to get the gift item chain working on upgrading the app.
	
	// Colouring stuff
	public Color primaryColour		= Color.white;		// Main Stamp/Sticker Colour
	public Color secondaryColour	= Color.white;		// Secondary Stamp/Sticker Colour
	
	public string inAppPurchaseID	= "";			// Only set for IAPurchase items - IDs must be defined exactly here AND in the online store portal.
    public PurchaseAction purchaseAction;           // Only set for IAPurchase items.
	
	public string unlockFeature		= String.Empty;        // define string for feature to be unlocked from this item
	
	string purchaseCooldownTimePrefKey = String.Empty;
	
	public BaseItem()
	{
		nameStrID 			= String.Empty;
		descriptionStrID	= String.Empty;
		iconName			= String.Empty;
		
		// -1 means no cooldown: HasPurchaseCooldown only counts values above zero.
		purchaseCooldown 	= -1;
		
		usableCharacters 	= new List<CharacterType>();
		actions				= new List<Actions>();
		usableBackgrouds	= new List<Backgrounds> { Backgrounds.Any };
		
		primaryColour		= Color.white;
		secondaryColour		= Color.white;
		
		unlockFeature		= String.Empty;
		
		purchaseCooldownTimePrefKey 	= String.Empty;
	}
    // Game Dev: Converts the array of Audioclips into a single text field - Used to copy VO script for Actors to record
    public string VOString
    {
        // Built once from voClips; later changes to voClips are not picked up.
        get {	// Only converted once, after that is prefs as string
            if (voString == null)
            {   // Get the pretty string from the array of Audioclips - These names
                // should be guaranteed to have their script equivalent in the logic
                voString = PlayAnimationAudio.ConvertClipArrayToString(voClips);
            }
            return voString;
        }
    }
	
	public bool IsFood
	{
		get {
			return itemType == ItemType.Food || itemType == ItemType.BonusFood;
		}
	}

	#region IComparable implementation
	/// <summary>
	/// Sorts descending: higher vendorOrder first, then higher purchaseCost, then higher
	/// unlockLevel. With vendorOrder 2 and 5, the 5 comes first.
	/// </summary>
	public int CompareTo (BaseItem cf)
	{
		if (vendorOrder != cf.vendorOrder)
		{
			// Most first
			if (vendorOrder < cf.vendorOrder)
				return 1;
			
			// Least last
			if (vendorOrder > cf.vendorOrder)
				return -1;
		}

		if (purchaseCost != cf.purchaseCost)
		{
			// Most first
			if (purchaseCost < cf.purchaseCost)
				return 1;
			
			// Least last
			return -1;
		}
		
		if (unlockLevel < cf.unlockLevel) {
			return 1;
		}
		if (unlockLevel > cf.unlockLevel) {
			return -1;
		}
		return 0;
	}
	#endregion
	#region IEquatable implementation
	/// <summary>
	/// Compares by id16 only, so items from different databases that share an id16 count as equal.
	/// </summary>
	public bool Equals (BaseItem other)
	{
		if (other == null) {
			return false;
		}
		return id16 == other.id16;
	}
	#endregion	
	
	// Returns the item name, defaults to empty string if not set
	// NOTE: You should use this insted of accessing nameStrId directly
	public string Name
	{
		get {
			return String.IsNullOrEmpty(nameStrID) ? String.Empty : Localization.Get (nameStrID);
		}
	}
	
	/// <summary>
	/// Falls back to the raw key when no translation exists, unlike Name.
	/// </summary>
	public string NameOrKey
	{
		get {
			if (Localization.Exists(nameStrID))
			{
				return Localization.Get(nameStrID);
			}
			else
			{
				return nameStrID;
			}
		}
	}
	
	// Returns the alternative item name, falls back to the regular name if no alternative exists
	public string NameAlt
	{
		get {
			
			// Looks for a key with "_ALT" appended, e.g. "APPLE" becomes "APPLE_ALT".
			if (Localization.Exists(nameStrID+"_ALT"))
			{
				return Localization.Get (nameStrID+"_ALT");
			}
			else
			{
				return Localization.Get (nameStrID);
			}
		}
	}	
	
	// Returns the item description, defaults to empty string if not set or Coming Soon if the coming soon flag is set
	// NOTE: You should use this insted of accessing descriptionStrID directly
	public string Description
	{
		get {
			if (comingSoon)
				return Localization.Get ("COMMON_COMING_SOON");
				
			return String.IsNullOrEmpty(descriptionStrID) ? String.Empty : Localization.Get (descriptionStrID);
		}
	}
	
	public string StatDesc
	{
		get {
			// Joins the non-zero rewards with " + ", e.g. "10 Gold + 5 Energy"; gems and
			// rewardCharacter1 are left out.
			string desc = string.Empty;
			if (rewardGold != 0) {
				desc += (string.IsNullOrEmpty(desc) ? string.Empty : " + ") + rewardGold + " " + Localization.Get("COMMON_GOLD");
			}
			if (rewardEnergy != 0) {
				desc += (string.IsNullOrEmpty(desc) ? string.Empty : " + ") + rewardEnergy + " " + Localization.Get("COMMON_ENERGY");
			}
			if (rewardFood != 0) {
				desc += (string.IsNullOrEmpty(desc) ? string.Empty : " + ") + rewardFood + " " + Localization.Get("COMMON_FOOD");
			}
			return desc;
		}
	}
	
	// Customer cooldown storage for VendorController
	public bool HasPurchaseCooldown
	{
		get { 
			return purchaseCooldown > 0; 
		}
	}
	
	public System.TimeSpan PurchaseCooldownTime
	{
		get {
			if (HasPurchaseCooldown)
			{
				// Stays at now if no stored time exists, which gives a zero span.
				DateTime coolDowntime = DateTime.Now;
				PlayerPrefsX.GetDateTime(PurchaseCooldownTimePrefKey, out coolDowntime);
				TimeSpan timeleft = coolDowntime-DateTime.Now;
				// A cooldown already past is clamped to zero rather than shown as negative.
				if (timeleft.TotalSeconds < 0)
				{
					timeleft = zeroSpan;
				}
				return timeleft;
				
			} else
			{
				return zeroSpan;
			}
		}
	}

	public void ResetPurchaseCooldown()
	{
		// Stores the time the cooldown ends, not when it started.
		PlayerPrefsX.SetDateTime(PurchaseCooldownTimePrefKey, DateTime.Now.AddSeconds(purchaseCooldown));
	}
	
	string PurchaseCooldownTimePrefKey
	{
		get {
			if (String.IsNullOrEmpty(purchaseCooldownTimePrefKey))
			{
				// Built once per instance from id16, e.g. id16 42 gives
				// "PuchaseCoolDownDateTime_42". Items with the same id16 in different databases
				// share this key.
				purchaseCooldownTimePrefKey = "PuchaseCoolDownDateTime_"+id16.ToString();
			}
			return purchaseCooldownTimePrefKey;
		}
	}

	public bool isInAppPurchase
	{
		get
		{
			return !String.IsNullOrEmpty(inAppPurchaseID);
		}
	}
	
	// This will be null until the IAP is initiated into the item database.
	// This is also a references because it will be updated. Use this and do not store it localy.
	public PurchasableItem InAppPurchaseItem
	{
		get 
		{
			// An empty inAppPurchaseID means no Unibill lookup, so the result is null.
			if (isInAppPurchase)
			{   // Unibiller  uses only lowercase to look for IDs - we use the converted version to make
				// additional lookups for items
				return Unibiller.GetPurchasableItemById(inAppPurchaseID.ToLower());
			} else
			{
				return null;
			}
		}
	}

	public int GetPurchaseCount()
	{
		if (isInAppPurchase)
		{
			return Unibiller.GetPurchaseCount (InAppPurchaseItem);
		} else
		{
			Debug.LogWarning("Not impletmented for non IAP");
			return 0;
		}
	}

	/// <summary>
	/// Only IAP items can return true; a non-IAP item always returns false.
	/// </summary>
	public bool CanPurchase()
	{
		if (isInAppPurchase)
		{
			if (InAppPurchaseItem != null)
			{
				// One-time purchaseable items that are already owned
				// are unavailable
				if (InAppPurchaseItem.PurchaseType == PurchaseType.NonConsumable && GetPurchaseCount() > 0)
				{
					return false;
				}
			} else
			{
				// If it fails here it is most likely a syntax error while adding the item to the products
				DebugLog.Warning(Name+"Item is flaged as IAP in the game item data base but no IAP purchase exist in the unibiller database", DebugType.IAP);
				return false;
			}
		} else
		{
			DebugLog.Warning("Not impletmented for non IAP", DebugType.IAP);
			return false;
		}

		return true;
	}

    public bool IsConsumable
    {
        // Only positive numUses counts, so -1 (infinite) and 0 are both non-consumable.
        get { return numUses > 0; }
    }

    public bool Locked
	{
		get {
			// Reads Player.Instance each time, so a player must exist before this is read.
			return unlockLevel > Player.Instance.Level;	
		}
		// Assignments are ignored; the value always comes from the level.
		set {}
	}
	
	// If true this item will automatically be added to the user when unlocked
	public bool GiftItemOnUnlock
	{
		get {
			return itemType != ItemType.IAPurchase 			// Owning IAP item does not unlock features
				&& purchaseCost == 0 						// Purchaseable items with non-zero prices are not gifted
                && !IsConsumable							// Don't give consumables, players should get new consumables with time from store or during challenges
				&& !deprecated;								// Don't give the user deprecated items!
		}
	}
	

	// Give the player the rewards that comes from the item usage (Energy and food rewards go to the character instead)
	public void GivePlayerRewards()
	{
		// The second argument is passed as given.
		Player.Instance.AddGold(rewardGold,1);
		Player.Instance.AddGems(rewardGems);
	}
	
	// Give the character the rewards that comes from the item usage
	public void GiveCharacterRewards(Character character)
	{
		character.AddEnergy(rewardEnergy);
		character.AddFood(rewardFood);
		character.AddCustom1(rewardCharacter1);
	}
	
	// If the item flag say it can be used for the characters and the current background.
	public bool CanUse(Character character, Backgrounds background)
	{
		// Which character?
		return CanUse(character.GetCharacterType()) && CanUse(background);
	}
	
	public bool CanUse (CharacterType characterType)
	{
		return  usableCharacters.Contains(characterType) || 
			usableCharacters.Contains(CharacterType.AnyCharacter);
	}
	
	public bool CanUse (Backgrounds background)
	{
		return  usableBackgrouds.Contains(background) || 
			usableBackgrouds.Contains(Backgrounds.Any);
	}
}
