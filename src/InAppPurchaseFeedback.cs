/*
 * Result panel for purchases and restores that shows either one item icon, with a radial effect on
 * success, or a table of restored icons; the manager fills in the text and activates it.
 */
using UnityEngine;
using System.Collections.Generic;

public class InAppPurchaseFeedback : MonoBehaviour 
{
	public UILabel title;
	public UILabel messageBody;
	public UISprite itemSprite;
	public GameObject radial;
	public UITable restoreItemTable;
	
	public void SetPurchaseItem( BaseItem item, bool success )
	{
		// With no item, only the single icon is hidden; the radial and the table keep their
		// earlier state.
		if(item == null)
		{
			NGUITools.SetActive(itemSprite.gameObject, false);
			return;
		}
		
		itemSprite.atlas		= item.iconAtlas;
		itemSprite.spriteName	= item.iconName;
		NGUITools.SetActive(radial, success);
		
		NGUITools.SetActive(restoreItemTable.gameObject, false);
		NGUITools.SetActive(itemSprite.gameObject, true);
	}
	
	public void SetRestoredItems( List<BaseItem> restoredItems )
	{
		NGUITools.SetActive(restoreItemTable.gameObject, true);
		NGUITools.SetActive(itemSprite.gameObject, false);
		
		// Passing true includes inactive sprites, so slots hidden earlier are reused. For example,
		// 2 items and 4 sprites set the first two slots and hide the other two; items beyond the
		// sprite count aren't shown.
		UISprite[] spriteList = restoreItemTable.gameObject.GetComponentsInChildren<UISprite>(true);
		
		for(int i=0; i<spriteList.Length; ++i)
		{
			if(i < restoredItems.Count)
			{
				NGUITools.SetActive(spriteList[i].gameObject, true);
				spriteList[i].atlas = restoredItems[i].iconAtlas;
				spriteList[i].spriteName = restoredItems[i].iconName;
			}
			else
			{
				NGUITools.SetActive(spriteList[i].gameObject, false);
			}
		}
			
			restoreItemTable.Reposition();
	}
	
	public void OnClose()
	{
		NGUITools.SetActive(gameObject, false);
	}
	
	
	private void Update()
	{
		//Close with the back button.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			OnClose();
		}
	}
}
