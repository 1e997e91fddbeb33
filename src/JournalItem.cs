using UnityEngine;

/// <summary>
/// One item slot on a book page (postcard, print, badge, colouring). It shows its BaseItem's icon,
/// greyed out with the lock showing while the player has not collected it.
/// </summary>
public class JournalItem : MonoBehaviour
{
	public UISprite itemSprite;
	public GameObject lockedObject;
	public Color lockedColour = new Color(0.4f, 0.4f, 0.4f, 1f);

	private BaseItem baseItem;
	private bool isLocked;

	public BaseItem BaseItem
	{
		get { return baseItem; }
		set
		{
			baseItem = value;
			Refresh();
		}
	}

	public bool IsLocked
	{
		get { return isLocked; }
		set
		{
			isLocked = value;
			Refresh();
		}
	}

	private void Refresh()
	{
		if (itemSprite != null && baseItem != null)
		{
			itemSprite.atlas = baseItem.iconAtlas;
			itemSprite.spriteName = baseItem.iconName;
			itemSprite.color = isLocked ? lockedColour : Color.white;
		}

		if (lockedObject != null)
		{
			lockedObject.SetActive(isLocked);
		}
	}
}
