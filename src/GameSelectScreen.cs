/*
 * Fills a fixed row of slots with buttons for the player's mini-game items, and opens the chosen
 * mini-game when one of them is consumed.
 */
using WelteTix;
using UnityEngine;

public class GameSelectScreen : ScreenBase 
{
	public GameObject[] gameSlots;

	public GameObject gameItemButtonPrefab;

	public override void Awake()
	{
		base.Awake();

		MessageManager.RegisterListener(new Listener( MessageID.OnConsumeItemDoAction, this.gameObject, "OnConsumeItem" ));
	}

	public override void OnTransitionIn()
	{
		base.OnTransitionIn();

		PopulateGameButtons();
	}

    /// <summary>
    /// Rebuilds the buttons from the player's MiniGameObjects stacks, one per usable stack, each
    /// using its first item and the stack's use count.
    /// </summary>
    private void PopulateGameButtons()
    {
        var gameItemList = Player.Instance.gameItems.GetItemList( BaseItem.ItemType.MiniGameObjects );
		var itemStacks = gameItemList.gameItemStacks;

        Clear();
        
		int i = 0;
        foreach( var gisPair in itemStacks )
        {
			// Stops once every slot has a button; any further usable stacks get none.
			if( i >= gameSlots.Length )
				break;

			var itemStack = gisPair.Value;

			if(itemStack.items.Count == 0)
			{
				Debug.LogError("Empty stack found - this should have been deleted");
				continue;
			}

			// Stacks whose first item cannot be used by the current character with the current
			// background are skipped without taking a slot.
			if(!itemStack.items[0].CanUse(GameModule.CurrentCharacter, CustomizationManager.Instance.CurrentBackgroundType))
			{
				continue;
			}

			GameObject newItemButton = NGUITools.AddChild( gameSlots[i].gameObject, gameItemButtonPrefab );
			newItemButton.transform.localPosition = new Vector3(0, 0, -1);

            GameItemButton itemButton = newItemButton.GetComponent<GameItemButton>();
			GameItem gameItem = itemStack.items[0];

			itemButton.SetGameItem(gameItem, itemStack.NumUses);

            // i counts placed buttons only, so skipped stacks leave no gaps between slots.
            i++;
        }
    }

	private void Clear()
	{
		foreach( var slot in gameSlots )
		{
			slot.transform.DestroyChildren();
		}
	}

	protected override void OnBackButtonPressed()
    {
		ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen, 0, false);
    }

	/// <summary>
	/// Only mini-game items switch to the mini-game screen, passing the item's id16 as screen data.
	/// </summary>
	private void OnConsumeItem(Message message)
	{
		var gameItem = message.Source.GetComponent<GameItem>();
		
		if( gameItem != null )
		{
			if (gameItem.baseItem.itemType == BaseItem.ItemType.MiniGameObjects)
			{
				ScreenManager.Instance.SetScreen(ScreenType.CharacterMiniGameScreen, gameItem.baseItem.id16, false);
			}
		}
		else
		{
			Debug.LogError("Couldn't cast game object to GameItem object");
		}
	}
}
