/*
 * Plays a two-tap hint each time the object is enabled: the widget fades in, and for each tap the
 * hand moves while a flash scales and fades. The widget then fades out and the object deactivates
 * itself, about 1.9 s in total.
 */
using UnityEngine;
using System.Collections;

public class TapHintWidget : MonoBehaviour
{
	public TweenPosition handPosTween;
	public TweenAlpha flashAlphaTween;
	public TweenScale flashScaleTween;
	public TweenAlpha widgetAlphaTween;

	private int playCount;

	// Use this for initialization
	void Start()
	{
	}

	void OnEnable()
	{
		// Reset on every enable, so reactivating the object replays both taps.
		playCount = 2;
		StartCoroutine(PlayAnim());
	}

	private IEnumerator PlayAnim()
	{
		widgetAlphaTween.PlayForward();

		while (playCount > 0)
		{
			playCount--;
			handPosTween.PlayForward();
			handPosTween.ResetToBeginning();
			flashAlphaTween.ResetToBeginning();
			flashScaleTween.ResetToBeginning();
			handPosTween.PlayForward();
			yield return new WaitForSeconds(0.2f);

			flashScaleTween.ResetToBeginning();
			flashScaleTween.ResetToBeginning();
			flashScaleTween.PlayForward();
			yield return new WaitForSeconds(0.2f);

			flashAlphaTween.PlayForward();

			// Between taps the hand returns and 0.4 s passes; after the last tap only 0.3 s passes
			// before the fade-out.
			if (playCount > 0)
			{
				handPosTween.PlayReverse ();
				handPosTween.ResetToBeginning ();
				yield return new WaitForSeconds (0.4f);
			} else
			{
				yield return new WaitForSeconds (0.3f);
			}
		}

		widgetAlphaTween.PlayReverse();
		yield return new WaitForSeconds (0.4f);
		
		NGUITools.SetActive(this.gameObject, false);
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
