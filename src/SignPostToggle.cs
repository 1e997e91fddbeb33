/*
 * Shows or hides a signpost sprite and its scale tween depending on whether SignPostManager lists
 * this component's type. Start caches the base scale and the sprite, subscribes to
 * OnSignPostChange, applies the current state at once, and can take tween settings from the
 * manager.
 */
using UnityEngine;

public class SignPostToggle : SignPostToggleBase
{

	void Start()
	{
		originalSize = transform.localScale;

		// The assignment is the only effect here; the empty body just caches the sprite, which may
		// be null.
		if (signSprite = GetComponent<UISprite>()){}

		MessageManager.RegisterListener(new Listener(MessageID.OnSignPostChange, gameObject, "OnUpdateSign"));

		OnUpdateSign();

		//If tween Scale apply to manager
		if (getTweenFromManager)
		{
			TweenScale tween;

			if (tween = GetComponent<TweenScale>()) { }
			else
			{
				// A newly added tween starts disabled, so it plays only once Show enables it.
				tween = gameObject.AddComponent<TweenScale>();
				tween.enabled = false;
			}

			//Change tween settings acording to given type
			SignPostManager.SetTweenScaleSettings(ref tween, tweenType);
		}
	}

	void OnDestroy()
	{
		MessageManager.UnregisterListeners(gameObject);
	}

	void Show()
	{
		// With ignoreManagerCheck set, Show and Hide both do nothing.
		if (ignoreManagerCheck)
		{
			return;
		}

		if (signSprite != null)
			signSprite.enabled = true;


		if (tweenScale && GetComponent<TweenScale>() != null)
			GetComponent<TweenScale>().enabled = true;
	}


	void Hide()
	{
		if (ignoreManagerCheck)
		{
			return;
		}

		if (hideSprite && signSprite != null)
		{	
			signSprite.enabled = false;
		}

		if (tweenScale && GetComponent<TweenScale>() != null)
		{
			GetComponent<TweenScale>().enabled = false;
			iTween.Stop(this.gameObject);
			iTween.ScaleTo(this.gameObject, iTween.Hash("scale", originalSize, "time", 0.3f));
		}
			
		transform.localScale = originalSize;
	}

	void OnUpdateSign()
	{
		if (SignPostManager.isEnabled(type))
		{
			Show();
		}
		else
		{
			Hide();
		}
	}
}
