/*
 * Popup that offers one purchasable item for a character action. DisplayItemForAction picks the
 * first database item matching the action, the player's level, availability and the current
 * character, then fills in the icon, price and currency. It stores that item for OnPurchaseItem,
 * which starts a store purchase or buys it with game currency and uses it at once. Start hides the
 * popup and registers seven message listeners that all route to OnChangedAnimationState. OnDestroy
 * unregisters that same list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmartItemController : MonoBehaviour
{
	public GameObject Inner;
	public UISprite ItemIcon;
	public UILabel PriceLabel;
	public TweenAlpha AlphaTween;
	public UISprite CoinIcon;
	public UISprite GemsIcon;
	private BaseItem item;
	/// <summary>
	/// The listener objects are kept so that exactly these instances can be unregistered in
	/// OnDestroy.
	/// </summary>
	private List<Listener> SmartItemListenersList = new List<Listener>();

	private void Start()
	{
		// The popup starts hidden and is shown only by DisplayItemForAction.
		NGUITools.SetActive(Inner, false);
		SmartItemListenersList.Add(new Listener(MessageID.OnCharacterChangedAnimationState, gameObject, "OnChangedAnimationState"));
		SmartItemListenersList.Add(new Listener(MessageID.OnCharacterFart, gameObject, "OnChangedAnimationState"));
		SmartItemListenersList.Add(new Listener(MessageID.OnCharacterBelch, gameObject, "OnChangedAnimationState"));
		SmartItemListenersList.Add(new Listener(MessageID.OnCharacterReleaseBoredom, gameObject, "OnChangedAnimationState"));
		SmartItemListenersList.Add(new Listener(MessageID.OnConsumeItemDoAction, gameObject, "OnChangedAnimationState"));
		SmartItemListenersList.Add(new Listener(MessageID.OnCharacterDataChanged, gameObject, "OnChangedAnimationState"));
		SmartItemListenersList.Add(new Listener(MessageID.OnScreenChanged, gameObject, "OnChangedAnimationState"));
		for(int i = 0; i < SmartItemListenersList.Count; i++)
		{
			MessageManager.RegisterListener(SmartItemListenersList[i]);
		}
		// The handler runs once right away when a character is already loaded at start.
		if(GameModule.CurrentCharacter != null)
		{
			OnChangedAnimationState();
		}
	}

	private void DisplayItemForAction(Actions action)
	{
		// Inner is shown before the search and hidden again at the end if nothing matches.
		NGUITools.SetActive(Inner, true);
		GameItemDatabase database = GameModule.Instance.GameItemDatabase;
		foreach(BaseItem candidate in database.items)
		{
			// Database order decides the result. When two items share the action and pass every
			// check, the earlier one is shown.
			if(candidate.actions.Contains(action) && Player.Instance.Level >= candidate.unlockLevel && !candidate.comingSoon && candidate.usableCharacters.Contains(GameModule.CurrentCharacter.GetCharacterType()))
			{
				item = candidate;
				ItemIcon.atlas = item.iconAtlas;
				ItemIcon.spriteName = item.iconName;
				PriceLabel.text = "" + item.purchaseCost;
				// A Gems price shows the gem icon, and every other currency shows the coin icon,
				// so exactly one of the two is active.
				NGUITools.SetActive(GemsIcon.gameObject, item.purchaseCurrency == CurrencyTypes.Gems);
				NGUITools.SetActive(CoinIcon.gameObject, item.purchaseCurrency != CurrencyTypes.Gems);
				return;
			}
		}
		Debug.LogWarning("Smart item cannot find item for action " + action);
		NGUITools.SetActive(Inner, false);
	}

	public void OnPurchaseItem()
	{
		// Clicking does nothing until an item has been displayed.
		if(item != null)
		{
			if(item.isInAppPurchase)
			{
				// Level and coming-soon status are checked again at purchase time. A failure only
				// plays the fail sound.
				if(Player.Instance.Level >= item.unlockLevel && !item.comingSoon)
				{
					InAppPurchaseManager.Instance.InitiatePurchase(item);
				}else{
					Player.Instance.PlayPuchaseFailAudio();
				}
			}else{
				GameItem gameItem = null;
				// Success counts only when a game item is also returned. That item is then used
				// immediately and the popup closes.
				Player.PurchaseResult purchaseResult = Player.Instance.PurchaseItem(item, out gameItem, false);
				Debug.Log("purchaseResult : " + purchaseResult);
				if(purchaseResult == Player.PurchaseResult.Success && gameItem != null)
				{
					gameItem.UseItem();
					OnClose();
				}else if(purchaseResult == Player.PurchaseResult.FailNotEnoughGold)
				{
					ScreenManager.Instance.ShowPromptIAPOverlay(CurrencyTypes.Gold, item.purchaseCost);
				}else if(purchaseResult == Player.PurchaseResult.FailNotEnoughGems)
				{
					ScreenManager.Instance.ShowPromptIAPOverlay(CurrencyTypes.Gems, item.purchaseCost);
				}
			}
		}
	}

	public void OnClose()
	{
		NGUITools.SetActive(Inner, false);
	}

	private void Update()
	{
	}

	private void OnDestroy()
	{
		for(int i = 0; i < SmartItemListenersList.Count; i++)
		{
			MessageManager.UnregisterListener(SmartItemListenersList[i]);
		}
	}

	private void OnChangedAnimationState()
	{
	}
}
