/*
 * Reacts to trigger colliders by their name. A Sweet item that touches Floor tells the food-fall
 * UI and is destroyed two seconds later. Touching the disappear collider destroys the item at
 * once.
 */
using System;
using UnityEngine;

public class FoodFallItem : MonoBehaviour
{
	public enum FoodType
	{
		Swamp,
		Sweet
	}

	public FoodFallItem.FoodType type;

	public CharacterGameUI_FoodFallNoTimer foodfalllUI;

	public bool isCake;

	public bool canInteract = true;

	private void OnTriggerEnter(Collider col)
	{
		if (col.name == "Floor" && this.type == FoodFallItem.FoodType.Sweet && this.canInteract)
		{
			// canInteract is cleared first, so further floor contacts during the two seconds are
			// not reported again.
			this.canInteract = false;
			this.foodfalllUI.PreDestruction(base.gameObject);
			UnityEngine.Object.Destroy(base.gameObject, 2f);
		}
		if (col.name == "Dissapear")
		{
			this.canInteract = false;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
