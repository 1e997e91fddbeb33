/*
 * Turns a pooled object into a falling copy of another sprite. SetItem copies that sprite's atlas,
 * name, size and position, throws the copy with a random push, and waits until it falls below
 * -1500 local y, then hides and freezes it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UISprite))]
[RequireComponent(typeof(Rigidbody2D))]
public class VendorItemDrop : MonoBehaviour 
{
	
	private UISprite sprite;
	
	void Awake()
	{
		sprite = GetComponent<UISprite>();
	}
	
	void OnDisable()
	{
        NGUITools.SetActive(gameObject, false);
		GetComponent<Rigidbody2D>().isKinematic = true;
	}
	
	public IEnumerator SetItem(UISprite target)
	{
		sprite.atlas = target.atlas;
		sprite.spriteName = target.spriteName;
		
		transform.position = target.transform.position;

        sprite.width = target.width;
        sprite.height = target.height;

        GetComponent<Rigidbody2D>().velocity = Vector3.zero;

        GetComponent<Rigidbody2D>().isKinematic = false;

		// The push is 15 to 37 right and 30 to 39 up, because the int overload of Random.Range
		// excludes its maximum.
		GetComponent<Rigidbody2D>().AddForce(new Vector3(Random.Range(15,38), Random.Range(30,40), 0));
		
		while (transform.localPosition.y > -1500)
		{
			yield return new WaitForEndOfFrame();
		}
		
		NGUITools.SetActive(gameObject, false);
		GetComponent<Rigidbody2D>().isKinematic = true;
	}
}
