/*
 * Builds a scrollable NGUI grid of item buttons from the player's inventory, with one button per
 * non-empty stack of each configured item type. When currentCharacterOnly is set, it keeps only
 * the stacks whose first item the current character can use in the current background. The grid is
 * rebuilt whenever the object is enabled or a GameItemsChanged message arrives. It is torn down on
 * disable, except while the application is quitting. Update pulses the button whose item id
 * matches idOfSelected. MoveLeft, MoveRight and CentreOnItem steer the UICenterOnChild found among
 * the children.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ItemList : MonoBehaviour
{
	public List<BaseItem.ItemType>	itemTypes 					= null;
	public bool 					currentCharacterOnly 		= false;
	public GameObject				gameItemButtonPrefab 		= null;
	public Vector3					gameItemScale				= Vector3.one;
	public GameObject				NoItemsButtonPrefab			= null;
	public GameObject				NoFoodButtonPrefab			= null;
	
	public UIPanel scrollViewPanel;
	
		// Bottom info
	public GameObject DeselectButton;

	/// <summary>
	/// NoItemsButton.Update writes these two each frame while it is near the scroll centre; the
	/// alpha is its closeness, from 0 to 1.
	/// </summary>
	public string	currentItemName			= "";
	public float	currentItemNameAlpha	= 0;
	
	public bool 	pulseSelected			= false;
	/// <summary>
	/// Matched against each button's baseItem.id16 in Update and only read while pulseSelected is
	/// true.
	/// </summary>
	public int 		idOfSelected			= 0;
	
	// Game Specific
	public bool flyIntoMouth = false;

	private UIGrid 				itemTable		= null;
	private UIRoot 				mUIRoot 		= null;
	private UICenterOnChild 	centerOnChild	= null;
	/// <summary>
	/// The child count after the previous rebuild; AddItems compares against it to decide whether
	/// the scroll position resets.
	/// </summary>
	private int					itemsLastRefresh= 0;

	private void Awake()
	{
		itemTable = GetComponentInChildren<UIGrid>(true);
		centerOnChild = GetComponentInChildren<UICenterOnChild>(true);
	}

	private void Start() 
	{
		// The message reaches GameItemsChanged by method name, and that rebuild keeps the current
		// scroll position.
		MessageManager.RegisterListener( new Listener( MessageID.GameItemsChanged, this.gameObject, "GameItemsChanged" ) );
	}
	
	private void OnEnable()
	{
		AddItems();
	}

	private void OnDisable()
	{
		// Clearing is skipped during quit, so the children are not destroyed here while the
		// application shuts down.
		if ( SystemModule.IsApplicationQuitting )
		{
			return;
		}
		
		Clear();
	}

	void Update()
	{
		if( pulseSelected )
		{
			GameItemButton[] itemButtons = GetComponentsInChildren<GameItemButton>();
			
			foreach (GameItemButton itemButton in itemButtons)
			{				
				if(itemButton.gameItem.baseItem.id16 == idOfSelected)
				{
					// The endless yoyo starts only when no tween is running, so it is not
					// restarted every frame. For example, with gameItemScale (1,1,1) the button
					// pulses between 1 and 1.1 every 0.75 s.
					if(!DOTween.IsTweening(itemButton.transform))
						itemButton.transform.DOScale(gameItemScale.x*1.1f, 0.75f).SetLoops(-1, LoopType.Yoyo);
				}
				else 
				{
					if(DOTween.IsTweening(itemButton.transform))
					{
						// Rewinding first returns the button to its pre-pulse scale, so a
						// deselected button does not freeze mid-pulse when the tween is killed.
						itemButton.transform.DORewind(true);
						itemButton.transform.DOKill(false);
					}
				}
			}
		}
	}
	
	private void Clear()
	{
		this.itemTable.transform.DestroyChildren();
	}
	
	public void GameItemsChanged()
	{
		AddItems(false);
	}
	
	public void AddItems(bool restorePosition = true)
	{
		// With no item types configured or no player, the method returns before Clear, so any
		// existing buttons stay as they are.
		if(itemTypes == null || Player.Instance == null)
			return;
		
		Clear();
		int i = 0;
		Character currentCharacter = GameModule.CurrentCharacter;
		Backgrounds currentArea = CustomizationManager.Instance.CurrentBackgroundType;
		foreach( BaseItem.ItemType itemType in itemTypes )
		{
			GameItemList list = Player.Instance.gameItems.GetItemList(itemType);
			var    itemStacks = list.gameItemStacks;
			foreach(KeyValuePair<int,GameItemStack> kvp in itemStacks)
			{
				GameItemStack stack = kvp.Value;
				// An empty stack is skipped because items[0] is read for both the filter and the
				// button below.
				if(stack.items.Count == 0)
				{
					Debug.LogError("Empty stack found - this should have been deleted");
					continue;
				}
				
				if(currentCharacterOnly && !stack.items[0].CanUse(currentCharacter, currentArea))
				{
					continue;
				}
				
				GameObject go = NGUITools.AddChild(this.itemTable.gameObject, this.gameItemButtonPrefab);
				// Every button is placed at z of -1 in the grid; Reposition below then lays out
				// the x and y positions.
				go.transform.localPosition = new Vector3(0,0,-1);
				go.transform.localScale = this.gameItemScale;
				GameItemButton itemButton = go.GetComponent<GameItemButton>();
				itemButton.flyIntoMouth = flyIntoMouth;

				GameItem gameItem = stack.items[0];
				// The button shows the stack's first item together with the stack's total use
				// count.
				itemButton.SetGameItem(gameItem, stack.NumUses);
				i++;
			}
		}
		
		this.itemTable.Reposition();
		// The scroll resets to its start only if restorePosition is true and the button count
		// changed. For example, 5 buttons then 6 resets, while 5 then 5 keeps the position.
		if(restorePosition && itemsLastRefresh != itemTable.transform.childCount)
		{
			scrollViewPanel.GetComponent<UIScrollView>().ResetPosition();
		}
		
		itemsLastRefresh = itemTable.transform.childCount;
		
		scrollViewPanel.GetComponent<UIScrollView>().UpdatePosition();
		// This Recenter uses the UICenterOnChild on the grid object, not the centerOnChild field
		// cached in Awake.
		itemTable.GetComponent<UICenterOnChild>().Recenter();
	
		GameItemButton[] itemButtons = transform.GetComponentsInChildren<GameItemButton>();

		foreach(GameItemButton itemButton in itemButtons)
		{
			itemButton.UpdateButton();
		}
	}

	public GameItemButton[] GetAllGameItemButtons()
	{
		return transform.GetComponentsInChildren<GameItemButton>();
	}

	public void MoveLeft()
	{
		MoveItem(-1);
	}

	public void MoveRight()
	{
		MoveItem(1);
	}

	private void MoveItem(int offset)
	{
		// Recentering first makes centeredObject reflect the current scroll before its index is
		// read.
		centerOnChild.Recenter();
		if (centerOnChild.centeredObject != null)
		{
			int centeredIndex = centerOnChild.centeredObject.transform.GetSiblingIndex();
			// The target index is clamped to the children. For example, with 4 children, MoveRight
			// at index 3 stays at 3 and MoveLeft at index 0 stays at 0, so nothing moves.
			int offsetIndex = Mathf.Clamp((centeredIndex + offset), 0, centerOnChild.transform.childCount - 1);

			if (centeredIndex != offsetIndex)
			{
				centerOnChild.CenterOn(centerOnChild.transform.GetChild(offsetIndex));
			}
		}
	}

	public void CentreOnItem(int id)
	{
		GameItemButton[] itemButtons = GetComponentsInChildren<GameItemButton>();
		foreach(GameItemButton itemButton in itemButtons)
		{
			// Only the first button with a matching id is centred; if none matches, nothing
			// changes.
			if(itemButton.gameItem.baseItem.id16 == id)
			{
				centerOnChild.CenterOn(itemButton.transform);
				return;
			}
		}
	}
	
	public void DoTween()
	{
	}
}
