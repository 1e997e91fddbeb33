/*
 * Once the object has a parent, places the left and right anchors at the edges of the parent
 * SafeArea's width, each moved inward by half of buttonColliderSize.
 */
using System.Collections;
using UnityEngine;

public class VegetableRaidAnchorPosition : MonoBehaviour
{
	public GameObject leftAnchor;
	public GameObject rightAnchor;
	public float buttonColliderSize = 444.0f;

	void OnEnable()
	{
		StartCoroutine(WaitForReparent());
	}

	IEnumerator WaitForReparent()
	{
		// Waits one frame at a time until the object has been given a parent.
		while (transform.parent == null)
		{
			yield return null;
		}

		// A SafeArea must exist among the parents.
		var safeArea = GetComponentInParent<SafeArea>();
		// Example: with a width of 2000 and a size of 444, left is at -778 and right at 778.
		leftAnchor.transform.localPosition = new Vector3(-safeArea.GetWidgetLocalSize().x / 2.0f + buttonColliderSize / 2.0f, 0, 0);
		rightAnchor.transform.localPosition = new Vector3(safeArea.GetWidgetLocalSize().x / 2.0f - buttonColliderSize / 2.0f, 0, 0);
	}
}
