/*
 * Vendor kinds, with NotSet at 0 ahead of the six named vendors.
 */
using UnityEngine;

public enum VendorType
{
	NotSet,
	Swamp,
	Bakery,
	SpellFactory,
	Workshop,
	WishShop,
	Stickers

} // VendorType
