/*
 * Marker component: GameItemDragDrop feeds an item only when it is dropped on an object carrying
 * this.
 */
using UnityEngine;

public class MouthDropSurface : MonoBehaviour {

	public bool rotatePlacedObject = false;
}
