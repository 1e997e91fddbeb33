/*
 * On start, hides this button's sprite and disables its collider. After waitForSeconds it enables
 * the collider again and fades the sprite to full alpha over half a second.
 */
using UnityEngine;
using System.Collections;

public class DelayShowExitButton : MonoBehaviour {

    public float waitForSeconds = 0.7f;

	// Use this for initialization
	IEnumerator Start () {

        GetComponent<BoxCollider>().enabled = false;
        GetComponent<UISprite>().alpha = 0f;

        yield return new WaitForSeconds(waitForSeconds);

        GetComponent<BoxCollider>().enabled = true;

        TweenAlpha.Begin(this.gameObject, 0.5f, 1f);
	}
	

}
