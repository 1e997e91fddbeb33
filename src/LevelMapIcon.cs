using UnityEngine;

/// <summary>
/// The marker of one player level on the level map: the level number, the icon of the level's
/// major unlock (a character or background) on the marker sprite, the icon of its minor unlock,
/// and a reached look for levels the player has got to. LevelMapScreen pools these and hands
/// each a level with SetLevel; Level is -1 until then.
/// </summary>
public class LevelMapIcon : MonoBehaviour
{
	public UILabel levelLabel;
	public UISprite majorUnlockSprite;
	public UISprite minorUnlockSprite;
	public GameObject reachedObject;

	private int level = -1;
	private UIAtlas defaultMajorAtlas;
	private string defaultMajorSpriteName;

	public int Level
	{
		get { return level; }
	}

	void Awake()
	{
		if (majorUnlockSprite != null)
		{
			defaultMajorAtlas = majorUnlockSprite.atlas;
			defaultMajorSpriteName = majorUnlockSprite.spriteName;
		}
	}

	public void SetLevel(int level)
	{
		this.level = level;
		Invalidate();
	}

	public void Invalidate()
	{
		if (level < 0)
		{
			return;
		}

		if (levelLabel != null)
		{
			levelLabel.text = level.ToString();
		}

		LevelMapScreen screen = NGUITools.FindInParents<LevelMapScreen>(gameObject);
		BaseItem majorItem = screen != null ? screen.GetMajorUnlockItem(level) : null;
		BaseItem minorItem = screen != null ? screen.GetMinorUnlockItem(level) : null;

		if (majorUnlockSprite != null)
		{
			majorUnlockSprite.atlas = majorItem != null ? majorItem.iconAtlas : defaultMajorAtlas;
			majorUnlockSprite.spriteName = majorItem != null ? majorItem.iconName : defaultMajorSpriteName;
		}

		if (minorUnlockSprite != null)
		{
			minorUnlockSprite.gameObject.SetActive(minorItem != null);
			if (minorItem != null)
			{
				minorUnlockSprite.atlas = minorItem.iconAtlas;
				minorUnlockSprite.spriteName = minorItem.iconName;
			}
		}

		if (reachedObject != null)
		{
			reachedObject.SetActive(Player.Instance != null && level <= Player.Instance.Level);
		}
	}
}
