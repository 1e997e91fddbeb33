// Working replacement for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale, TweenRotation, TweenTransform, SpringPanel), written from the game's callers.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mDelayLeft;
	float mAmountPerDelta = 1000f;
	float mFactor;

	float amountPerDelta
	{
		get
		{
			float amount = duration > 0f ? 1f / duration : 1000f;
			if (mAmountPerDelta != amount)
			{
				mAmountPerDelta = mAmountPerDelta < 0f ? -amount : amount;
			}
			return mAmountPerDelta;
		}
	}

	protected virtual void Start()
	{
		Update();
	}

	protected virtual void OnDisable()
	{
		mStarted = false;
	}

	// Moves the factor along by the frame's time (after the delay), by style, and samples it; a Once tween stops at its end and runs onFinished.
	protected void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
			delta = 0f;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f)
			{
				return;
			}
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		float step = amountPerDelta;
		mFactor += duration == 0f ? (step > 0f ? 1f : -1f) : step * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f)
			{
				mFactor -= Mathf.Floor(mFactor);
			}
			else if (mFactor < 0f)
			{
				mFactor -= Mathf.Floor(mFactor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (current != this)
			{
				UITweener before = current;
				current = this;
				try
				{
					EventDelegate.Execute(onFinished);
				}
				finally
				{
					current = before;
				}
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
				break;
			case Method.EaseOut:
				val = Mathf.Sin(0.5f * Mathf.PI * val);
				break;
			case Method.EaseInOut:
				val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
				break;
			case Method.BounceIn:
				val = 1f - Bounce(1f - val);
				break;
			case Method.BounceOut:
				val = Bounce(val);
				break;
		}
		// A curve with no keys lets the eased value through unchanged in this stub; NGUI evaluates
		// any non-null curve, and Unity's AnimationCurve.Evaluate gives 0 when the curve has no
		// keys.
		if (animationCurve != null && animationCurve.length > 0)
		{
			val = animationCurve.Evaluate(val);
		}
		OnUpdate(val, isFinished);
	}

	// A ball dropped from 1 to 0 bouncing three times, rising to 1 at t = 1.
	static float Bounce(float t)
	{
		const float k = 7.5625f;
		if (t < 1f / 2.75f)
		{
			return k * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return k * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return k * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward)
		{
			mAmountPerDelta = -mAmountPerDelta;
		}
		enabled = true;
		Update();
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void AddOnFinished(EventDelegate del)
	{
		EventDelegate.Add(onFinished, del);
	}

	public void RemoveOnFinished(EventDelegate del)
	{
		EventDelegate.Remove(onFinished, del);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Gets (or adds) the tween of that type on the object and starts it forward from the beginning.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;

	UIRect rect
	{
		get
		{
			if (mRect == null)
			{
				mRect = GetComponent<UIRect>();
				if (mRect == null)
				{
					mRect = GetComponentInChildren<UIRect>();
				}
			}
			return mRect;
		}
	}

	public float value
	{
		get { return rect != null ? rect.alpha : 1f; }
		set
		{
			if (rect != null)
			{
				rect.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set
		{
			if (worldSpace)
			{
				transform.position = value;
			}
			else
			{
				transform.localPosition = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		return Begin(go, duration, pos, false);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.worldSpace = worldSpace;
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

/// <summary>
/// This stub has no static Begin for TweenRotation, unlike NGUI, which offers
/// TweenRotation.Begin(GameObject, float, Quaternion) like the other tweens.
/// </summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Quaternion.Euler(new Vector3(
			Mathf.Lerp(from.x, to.x, factor),
			Mathf.Lerp(from.y, to.y, factor),
			Mathf.Lerp(from.z, to.z, factor)));
	}
}

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	Vector3 mStartPos;
	Quaternion mStartRot;
	Vector3 mStartScale;
	bool mHasStart;

	// Moves, turns and scales the object from 'from' (or where it was when the tween began) to 'to'.
	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null)
		{
			return;
		}
		Transform t = transform;
		if (!mHasStart || (factor == 0f && from == null))
		{
			mHasStart = true;
			mStartPos = t.position;
			mStartRot = t.rotation;
			mStartScale = t.localScale;
		}
		Vector3 p0 = from != null ? from.position : mStartPos;
		Quaternion r0 = from != null ? from.rotation : mStartRot;
		Vector3 s0 = from != null ? from.localScale : mStartScale;
		t.position = p0 * (1f - factor) + to.position * factor;
		t.rotation = Quaternion.Slerp(r0, to.rotation, factor);
		t.localScale = s0 * (1f - factor) + to.localScale * factor;
	}
}

// Springs a panel's transform to a target position, moving its clip offset the other way so the clipped region stays put.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;
	UIScrollView mDrag;

	void Start()
	{
		mPanel = GetComponent<UIPanel>();
		mDrag = GetComponent<UIScrollView>();
	}

	void Update()
	{
		if (mPanel == null)
		{
			Start();
		}
		float delta = Time.unscaledDeltaTime;
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * delta));
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done)
		{
			after = target;
		}
		t.localPosition = after;
		Vector3 offset = after - before;
		if (mPanel != null)
		{
			Vector2 co = mPanel.clipOffset;
			co.x -= offset.x;
			co.y -= offset.y;
			mPanel.clipOffset = co;
		}
		if (mDrag != null)
		{
			mDrag.UpdatePosition();
		}
		if (done)
		{
			enabled = false;
			if (onFinished != null)
			{
				current = this;
				onFinished();
				current = null;
			}
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
