/*
 * Shows a pooled text label that drifts, grows and fades. Animate stops earlier iTweens and finds
 * any missing components. It then moves the label by moveBy over 10 seconds, scales it by Scaling
 * over ScaleTime and restarts the alpha tween. FinishedFading returns the object to the pool.
 */
using UnityEngine;

public class MovingFadedLabel : Poolable
{
	private Vector3 ogMoveBy;
	public Vector3 moveBy;
	public UILabel label;
	public TweenAlpha alphaTween;

	private float _scaling = 2.0f;
	private float _scaleTime = 3.0f;

	public float Scaling
	{
		get {return _scaling;}
		set {_scaling =value; }
	}
	public float ScaleTime
	{
		get {return _scaleTime;}
		set {_scaleTime =value; }
	}

	void Awake()
	{
		ogMoveBy = moveBy;
	}
	
	public void Animate()
	{
		iTween.Stop(this.gameObject);
		
		if(alphaTween == null)
		{
			alphaTween = GetComponent<TweenAlpha>();
		}
		if(label == null)
		{
			label = GetComponent<UILabel>();
		}
		
		iTween.MoveAdd(gameObject,iTween.Hash("amount", moveBy,
		                                      "time", 10));
		
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", this.transform.localScale *  _scaling,
		                                            "time", _scaleTime));

		alphaTween.ResetToBeginning();
		alphaTween.PlayForward();
	}
	
	void OnDisable()
	{
		iTween.Stop(this.gameObject);
	}

	public void FinishedFading()
	{
		PoolMe(gameObject);
	}
	
	public void ResetMoveValue()
	{
		moveBy = ogMoveBy;
	}
	/// <summary>
	/// Restores full alpha and unit scale before reuse. Animate multiplies the current scale, so a
	/// leftover scale of 2 would start the next run at 4.
	/// </summary>
	public override void Reset()
	{
		label.alpha = 1;
		transform.localScale = Vector3.one;
	}

	public void SetLabel(string text)
	{
		label.text = text;
	}
}
