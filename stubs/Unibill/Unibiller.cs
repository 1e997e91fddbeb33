// Stand-in for Unibill's billing front (global Unibiller): the store is a service that is not rebuilt; it initialises from the shipped inventory (Resources/unibillInventory: the items, consumable or not, and the currencies) and reports ready, every purchase answers unpaid and fails unless a test's own call lets it through, and a restore hands back the purchases it recorded (kept in PlayerPrefs). A let-through currency pack credits what the inventory maps to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Unibill.Impl;

public class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseRefunded;
	public static event Action<bool> onTransactionsRestored;

	private static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();
	private static readonly Dictionary<string, decimal> balances = new Dictionary<string, decimal>();
	private static readonly HashSet<string> allowedPurchases = new HashSet<string>();
	private static readonly Dictionary<string, KeyValuePair<string, decimal>> currencyMappings = new Dictionary<string, KeyValuePair<string, decimal>>();

	public static bool Initialised { get; private set; }

	public static BillingPlatform BillingPlatform
	{
		get
		{
			return BillingPlatform.GooglePlay;
		}
	}

	public static PurchasableItem[] AllNonConsumablePurchasableItems
	{
		get
		{
			return items.Values.Where(i => i.PurchaseType == PurchaseType.NonConsumable).ToArray();
		}
	}

	public static void Initialise()
	{
		Initialised = true;
		LoadInventory();
		Debug.Log("Unibiller (stand-in): ready; purchases answer unpaid");
		if (onBillerReady != null)
		{
			onBillerReady(UnibillState.SUCCESS);
		}
	}

	// The inventory's item of that id, or null for an id it does not list. No price has come from a store (price 1, no
	// price text).
	public static PurchasableItem GetPurchasableItemById(string unibillPurchasableId)
	{
		PurchasableItem item;
		return items.TryGetValue(unibillPurchasableId, out item) ? item : null;
	}

	// Purchases are kept in PlayerPrefs, as Unibill keeps its transaction record.
	public static int GetPurchaseCount(PurchasableItem item)
	{
		return PlayerPrefs.GetInt(CountKey(item.Id), 0);
	}

	public static void clearTransactions()
	{
		foreach (string id in items.Keys)
		{
			PlayerPrefs.DeleteKey(CountKey(id));
		}
	}

	public static void initiatePurchase(PurchasableItem purchasable, string developerPayload = "")
	{
		if (allowedPurchases.Remove(purchasable.Id.ToLowerInvariant()))
		{
			Debug.Log("Unibiller (stand-in): purchase of " + purchasable.Id + " let through by the test");
			PlayerPrefs.SetInt(CountKey(purchasable.Id), GetPurchaseCount(purchasable) + 1);
			KeyValuePair<string, decimal> credit;
			if (currencyMappings.TryGetValue(purchasable.Id.ToLowerInvariant(), out credit))
			{
				balances[credit.Key] = GetCurrencyBalance(credit.Key) + credit.Value;
			}
			if (onPurchaseCompleteEvent != null)
			{
				onPurchaseCompleteEvent(new PurchaseEvent(purchasable));
			}
			return;
		}
		Debug.Log("Unibiller (stand-in): purchase of " + purchasable.Id + " unpaid, failed");
		if (onPurchaseFailed != null)
		{
			onPurchaseFailed(purchasable);
		}
	}

	public static void restoreTransactions()
	{
		Debug.Log("Unibiller (stand-in): restore hands back the recorded purchases");
		if (onTransactionsRestored != null)
		{
			onTransactionsRestored(true);
		}
	}

	public static decimal GetCurrencyBalance(string currencyIdentifier)
	{
		decimal balance;
		balances.TryGetValue(currencyIdentifier, out balance);
		return balance;
	}

	public static bool DebitBalance(string currencyIdentifier, decimal amount)
	{
		decimal balance = GetCurrencyBalance(currencyIdentifier);
		if (balance < amount)
		{
			return false;
		}
		balances[currencyIdentifier] = balance - amount;
		return true;
	}

	// The inventory's purchasable items, and its virtual currencies: each maps purchasable ids to the amount a purchase
	// credits.
	private static void LoadInventory()
	{
		TextAsset inventory = Resources.Load<TextAsset>("unibillInventory");
		if (inventory == null)
		{
			return;
		}
		using (JsonDocument doc = JsonDocument.Parse(inventory.text))
		{
			foreach (JsonElement item in doc.RootElement.GetProperty("purchasableItems").EnumerateArray())
			{
				string id = item.GetProperty("id").GetString();
				items[id] = new PurchasableItem(id, Enum.Parse<PurchaseType>(item.GetProperty("purchaseType").GetString()));
			}
			foreach (JsonElement currency in doc.RootElement.GetProperty("currencies").EnumerateArray())
			{
				string currencyId = currency.GetProperty("currencyId").GetString();
				foreach (JsonProperty mapping in currency.GetProperty("mappings").EnumerateObject())
				{
					currencyMappings[mapping.Name.ToLowerInvariant()] = new KeyValuePair<string, decimal>(currencyId, mapping.Value.GetDecimal());
				}
			}
		}
	}

	// Stand-in only, for tests: the next purchase of this item succeeds instead of failing.
	public static void StandInAllowNextPurchase(string itemId)
	{
		allowedPurchases.Add(itemId.ToLowerInvariant());
	}

	// Stand-in only, for EngineHost.Reset: forgets the handlers, the catalogue, let-through purchases, the inventory, the balances and the ready state.
	internal static void StandInReset()
	{
		onBillerReady = null;
		onPurchaseCompleteEvent = null;
		onPurchaseCancelled = null;
		onPurchaseFailed = null;
		onPurchaseRefunded = null;
		onTransactionsRestored = null;
		items.Clear();
		balances.Clear();
		allowedPurchases.Clear();
		currencyMappings.Clear();
		Initialised = false;
	}

	private static string CountKey(string id)
	{
		return "Unibill.PurchaseCount." + id;
	}
}
