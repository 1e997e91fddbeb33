/*
 * Fills one BaseItem's icon atlas, sprite and name into the labels, and plays the assigned
 * TweenScale forward with a bounce-out curve after the delay it is given.
 */
using UnityEngine;

public class LevelUpItemButton : MonoBehaviour
{
	public UISprite				itemIcon;
	public UILabel				itemName;
	public UILabel				itemDescription;

	public TweenScale			Tween;

	private BaseItem		item;
	
	public void SetGameItem(BaseItem gameItem, GameObject _screenWidthWidget)
	{
		item 				= gameItem;
		
		itemIcon.atlas 		= item.iconAtlas;
		itemIcon.spriteName = item.iconName;
		itemName.text		= item.Name;
	}

	public void StartPopInAnimation(float delay)
	{
		Tween.method = UITweener.Method.BounceOut;
		Tween.delay = delay;
		Tween.PlayForward();
	}

	void Start () {
	
	}
}
