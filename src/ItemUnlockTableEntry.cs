/*
 * Fills one row of an unlock list: non-gift rows show a lock, and gift rows append a count such as
 * " x3".
 */
using UnityEngine;

public class ItemUnlockTableEntry : MonoBehaviour 
{
	public UILabel desc;
	public GameObject lockIcon;
	public UISprite itemIcon;
	
	public void SetItem(BaseItem item, bool isGift, int numItems = 0)
	{
		NGUITools.SetActive( lockIcon, !isGift );
		
		desc.text = item.Name;
		
		if(isGift)
		{
			desc.text += " x" + numItems;
		}
		
		itemIcon.spriteName = item.iconName;
		itemIcon.atlas = item.iconAtlas;
	}
	
	
}
