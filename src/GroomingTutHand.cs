/*
 * Shows a looping tutorial hand near a button. SetupHand places the hand at the button's world
 * position plus an offset, starts a looping downward tween that reuses the curve captured in
 * Awake, and fades the hand in. ToggleHide starts an alpha tween and deactivates the object.
 */
using UnityEngine;

public class GroomingTutHand : MonoBehaviour
{
	private UISprite _handSprite;

	private Vector3 _defaultPos;

	private TweenPosition tweenPos;

	private AnimationCurve _animationCurve;

	private void Awake()
	{
		this.tweenPos = base.GetComponent<TweenPosition>();
		this._handSprite = base.GetComponent<UISprite>();
		this._animationCurve = this.tweenPos.animationCurve;
	}

	public void SetupHand(Transform buttonTranform, Vector3 offset)
	{
		this._defaultPos = buttonTranform.position + offset;
		this._handSprite.alpha = 0f;
		this._handSprite.transform.position = this._defaultPos;
		// The target is 100 local units below the hand's current local position, and each loop
		// takes 1.5 s.
		TweenPosition tweenPosition = TweenPosition.Begin(this._handSprite.gameObject, 1.5f, new Vector3(this._handSprite.transform.localPosition.x, this._handSprite.transform.localPosition.y - 100f, 0f));
		tweenPosition.style = UITweener.Style.Loop;
		tweenPosition.animationCurve = this._animationCurve;
		base.gameObject.SetActive(true);
		// Alpha was set to 0 above, so this fade to 1 over 0.4 s starts on every call.
		if (this._handSprite.alpha < 0.9f)
		{
			TweenAlpha.Begin(this._handSprite.gameObject, 0.4f, 1f);
		}
	}

	public void ToggleHide(bool toggle)
	{
		// Reads the sprite component again instead of relying on the reference cached in Awake.
		this._handSprite = base.GetComponent<UISprite>();
		TweenAlpha.Begin(this._handSprite.gameObject, 0.4f, (!toggle) ? 0f : 1f);
		base.gameObject.SetActive(false);
	}
}
