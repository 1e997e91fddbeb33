/*
 * A poolable tap target that fades out after its lifetime and returns itself to its pool when that
 * fade finishes. Hit turns off the collider, punches and then shrinks the object, reports to the
 * owning UI and restarts the fade. The fade-out finish and the shrink completion both call
 * CompletedTweenOut, which pools the object. StartMovement must run once the object is placed,
 * because Ladybird and Bug take the current local position as their centre. Bug then keeps
 * retargeting its position tween until PoolBack cancels the repeat.
 */
using System;
using System.Collections;
using UnityEngine;

public class CollectButton : Poolable
{
	public enum EButtonType
	{
		Good,
		Bad,
		AddGold
	}

	public enum EMovementType
	{
		Static,
		Butterfly,
		Ladybird,
		Bug
	}

	public EButtonType type;

	public EMovementType movementType;

	public TweenAlpha alphaIn;

	public TweenAlpha alphaOut;

	public TweenAlpha instantAlphaOut;

	public bool isPattern;

	public float lifeTime = 1.5f;

	public float moveEveryXSeconds = 3f;

	public GameObject glow;

	public float randomRange;

	public int count;

	private CharacterGameUI_LilysLadybird ui;

	private Hashtable tweenOut;

	private Hashtable tweenDisappear;

	private Vector3 initialPosition;

	private TweenPosition tweenPosition;

	/// <summary>
	/// The fade-out waits lifeTime seconds before it starts, so an untouched button vanishes after
	/// lifeTime plus the tween's own duration. Both hashtables are built once here and reused on
	/// every hit.
	/// </summary>
	private void Awake()
	{
		this.tweenPosition = base.GetComponent<TweenPosition>();
		this.alphaOut.AddOnFinished(new EventDelegate(this, "CompletedTweenOut"));
		this.alphaOut.delay = this.lifeTime;
		this.tweenOut = new Hashtable();
		this.tweenOut.Add("amount", new Vector3(2f, 2f, 2f));
		this.tweenOut.Add("time", 1f);
		this.tweenDisappear = new Hashtable();
		this.tweenDisappear.Add("scale", Vector3.zero);
		this.tweenDisappear.Add("time", 0.5f);
		this.tweenDisappear.Add("delay", 0.2f);
		this.tweenDisappear.Add("oncompletetarget", base.gameObject);
		this.tweenDisappear.Add("oncomplete", "CompletedTweenOut");
	}

	private void Start()
	{
		// If the listener is a different type, ui stays null.
		this.ui = (this.listener as CharacterGameUI_LilysLadybird);
		if (this.glow)
		{
			this.glow.GetComponent<UITexture>().alpha = 0f;
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// count cycles 1, 2, 3. On the third call the offset radius is 15 times randomRange, and then
	/// count resets. With randomRange 10 there are two short hops within 10 units and then one
	/// within 150. The z value is forced back to the centre's z, so only x and y move.
	/// </summary>
	private void FindDestinationInCircle()
	{
		this.count++;
		Vector3 a;
		if (this.count != 3)
		{
			a = this.initialPosition + UnityEngine.Random.insideUnitSphere * this.randomRange;
		}
		else
		{
			a = this.initialPosition + UnityEngine.Random.insideUnitSphere * this.randomRange * 15f;
		}
		a.z = this.initialPosition.z;
		if (this.count == 3)
		{
			this.count = 0;
		}
		// The tween starts from the current position, so the object does not jump back before it
		// moves.
		this.tweenPosition.from = base.transform.localPosition;
		this.tweenPosition.to = a;
		this.tweenPosition.ResetToBeginning();
		this.tweenPosition.PlayForward();
		iTween.PunchScale(base.gameObject, new Vector3(0.1f, 0.1f, 0.1f), 0.2f);
	}

	/// <summary>
	/// The collider is turned back on here because Hit disables it and pooled objects are reused.
	/// </summary>
	private void OnEnable()
	{
		base.GetComponent<Collider>().enabled = true;
		iTween.PunchScale(base.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
	}

	public void PoolBack()
	{
		// Stops Bug's repeating FindDestinationInCircle before the object goes back to the pool.
		base.CancelInvoke();
		this.PoolMe(base.gameObject);
	}

	public void Hit()
	{
		base.GetComponent<Collider>().enabled = false;
		this.alphaIn.enabled = false;
		this.alphaOut.enabled = false;
		// The punch grows the object by 2 over 1 s. Meanwhile ScaleTo shrinks it to zero over 0.5
		// s after a 0.2 s delay, and then calls CompletedTweenOut.
		iTween.PunchScale(base.gameObject, this.tweenOut);
		iTween.ScaleTo(base.gameObject, this.tweenDisappear);
		this.ui.ParseHit(this, base.gameObject);
		this.alphaOut.ResetToBeginning();
		this.alphaOut.PlayForward();
	}

	public void StartMovement()
	{
		switch (this.movementType)
		{
		case EMovementType.Static:
			break;
		case EMovementType.Butterfly:
			break;
		case EMovementType.Ladybird:
			this.initialPosition = base.transform.localPosition;
			// Setting from and to to the same point keeps a Ladybird still if its tween plays.
			this.tweenPosition.from = (this.tweenPosition.to = this.initialPosition);
			break;
		case EMovementType.Bug:
			this.initialPosition = base.transform.localPosition;
			this.tweenPosition.from = (this.tweenPosition.to = this.initialPosition);
			// The first call runs at once, and the following ones every moveEveryXSeconds.
			base.InvokeRepeating("FindDestinationInCircle", 0f, this.moveEveryXSeconds);
			break;
		default:
			return;
		}
	}

	public void Hide()
	{
		this.alphaOut.ResetToBeginning();
		this.alphaOut.PlayForward();
	}

	public void InstantHide()
	{
	}

	public void CompletedTweenOut()
	{
		this.PoolBack();
	}
}
