// Stand-in for Unibill's item and state types (PurchasableItem, PurchaseEvent, PurchaseType, UnibillState, Unibill.Impl.BillingPlatform), as the game's callers use them.
using System;

public class PurchasableItem : IEquatable<PurchasableItem>
{
	internal PurchasableItem(string id, PurchaseType purchaseType)
	{
		Id = id;
		PurchaseType = purchaseType;
		localizedPriceString = string.Empty;
		// The price is fixed at 1, with empty price text and currency symbol, where Unibill fills
		// these in from the store's product details.
		priceInLocalCurrency = 1m;
		isoCurrencySymbol = string.Empty;
	}

	public string Id { get; internal set; }
	public PurchaseType PurchaseType { get; internal set; }
	public string localizedPriceString { get; internal set; }
	public decimal priceInLocalCurrency { get; internal set; }
	public string isoCurrencySymbol { get; internal set; }

	public bool Equals(PurchasableItem other)
	{
		return other != null && other.Id == Id;
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as PurchasableItem);
	}

	public override int GetHashCode()
	{
		return Id.GetHashCode();
	}
}

public class PurchaseEvent
{
	internal PurchaseEvent(PurchasableItem purchasedItem)
	{
		PurchasedItem = purchasedItem;
	}

	public PurchasableItem PurchasedItem { get; private set; }
}

public enum PurchaseType
{
	Consumable,
	NonConsumable
}

public enum UnibillState
{
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR
}

namespace Unibill.Impl
{
	public enum BillingPlatform
	{
		GooglePlay,
		AmazonAppstore
	}
}
