/*
 * A memory-match tile that flips with a rotation tween when Revealed changes, and forwards presses
 * to the CharacterGameUI_Match among its parents. Every frame it shows the item texture once the
 * tile has turned past 90 degrees around y, and otherwise shows a randomly chosen backface.
 */
using System;
using UnityEngine;

public class PatchTileButton : MonoBehaviour
{
	public Texture2D[] tileBackfaceSprites;

	[SerializeField]
	private UITexture itemTexture;

	private bool revealed;

	private BaseItem baseItem;

	private CharacterGameUI_Match game;

	private TweenRotation tween;

	private UITexture tileBackfaceSprite;

	public bool Revealed
	{
		get
		{
			return this.revealed;
		}
		set
		{
			// The tween plays only when the value changes, so setting the same value twice does
			// not restart it.
			if (value != this.revealed)
			{
				this.revealed = value;
				if (this.revealed)
				{
					this.tween.PlayForward();
				}
				else
				{
					this.tween.PlayReverse();
				}
			}
		}
	}

	public BaseItem BaseItem
	{
		get
		{
			return this.baseItem;
		}
		set
		{
			this.baseItem = value;
			// The assigned item must be non-null, because its icon is read at once.
			this.itemTexture.mainTexture = this.baseItem.iconTexture;
		}
	}

	private void Awake()
	{
		this.tween = base.GetComponent<TweenRotation>();
		this.tileBackfaceSprite = base.GetComponent<UITexture>();
	}

	private void Start()
	{
		this.game = base.GetComponentInParent<CharacterGameUI_Match>();
		// The item stays hidden until Update checks the rotation.
		this.itemTexture.enabled = false;
		this.tileBackfaceSprite.mainTexture = this.tileBackfaceSprites[UnityEngine.Random.Range(0, this.tileBackfaceSprites.Length)];
	}

	private void Update()
	{
		// eulerAngles.y reads from 0 to 360, so 120 or 330 shows the item and 45 shows the back.
		this.itemTexture.enabled = (Mathf.Abs(base.transform.localRotation.eulerAngles.y) > 90f);
		this.tileBackfaceSprite.enabled = !this.itemTexture.enabled;
	}

	public void TilePressed()
	{
		this.game.TilePressed(this);
	}
}
