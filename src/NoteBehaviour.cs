/*
 * A poolable note for the music box game. When spawned it fades in, and unless hit it dies after
 * five seconds. Hit cancels that timer, starts FadeAndDie and reports the note to the game.
 * FadeAndDie scores positive for AddTime, AddXP and GoldNote notes and negative for all others.
 * After 0.5 s, InternalDie notifies the game and hands the object back to the pooler.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class NoteBehaviour : Poolable
{
	public CharacterGame_Musicbox game;

	public CharacterGame_Musicbox.NoteType type;

	public float fadeDuration = 0.3f;

	public float scaleDuration = 2f;

	public Color alphaZero;

	public Color alphaTop;

	public Vector3 ogScale;

	private TweenAlpha alphaTween;

	public GameObject sparkle;

	public GameObject glow;

	private MiniGameFoodCounter miniGameFoodCounter;

	public void Awake()
	{
		// The authored scale is captured once, before Spawn sets the scale to zero, so reused
		// notes grow back to the same size.
		this.ogScale = base.transform.localScale;
		// The fade tween is added at runtime and stays disabled until Spawn plays it.
		this.alphaTween = base.gameObject.AddComponent<TweenAlpha>();
		this.alphaTween.duration = this.fadeDuration;
		this.alphaTween.enabled = false;
		this.alphaTween.from = 0f;
		this.alphaTween.to = 1f;
		// LoseTime and LoseXP notes are drawn at depth 0.
		if (this.type == CharacterGame_Musicbox.NoteType.LoseTime || this.type == CharacterGame_Musicbox.NoteType.LoseXP)
		{
			base.GetComponent<UIWidget>().depth = 0;
		}
	}

	private void OnEnable()
	{
		// Finishes any scale tween still running from an earlier use before starting a new one.
		base.transform.DOComplete(false);
		base.transform.DOScale(this.ogScale, this.scaleDuration);
	}

	public void Spawn()
	{
		base.transform.localScale = Vector3.zero;
		this.alphaTween.ResetToBeginning();
		this.alphaTween.PlayForward();
		// The collider is turned back on because InternalDie disabled it.
		base.GetComponent<Collider>().enabled = true;
		this.DelayedDestroy();
	}

	public void DelayedDestroy()
	{
		// Hit cancels this timer by its method name.
		base.Invoke("InternalDie", 5f);
	}

	public void InternalDie()
	{
		base.GetComponent<Collider>().enabled = false;
		this.game.NoteDied(this);
		this.pooler.PoolMe(base.gameObject);
	}

	public void FadeAndDie()
	{
		base.Invoke("InternalDie", 0.5f);
		if (this.type == CharacterGame_Musicbox.NoteType.AddTime || this.type == CharacterGame_Musicbox.NoteType.AddXP || this.type == CharacterGame_Musicbox.NoteType.GoldNote)
		{
			iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
			{
				"scale",
				this.ogScale * 2f,
				"time",
				0.3f
			}));
			// A good note stops in place and grows to twice its scale over 0.3 s. A bad note
			// instead gets gravity and falls.
			base.GetComponent<Rigidbody>().velocity = Vector3.zero;
			if (this.miniGameFoodCounter == null)
			{
				// The counter is looked up on first use and then cached.
				this.miniGameFoodCounter = UnityEngine.Object.FindObjectOfType<MiniGameFoodCounter>();
			}
			this.miniGameFoodCounter.PositiveScore();
		}
		else
		{
			base.GetComponent<Rigidbody>().velocity = Vector3.zero;
			base.GetComponent<Rigidbody>().useGravity = true;
			if (this.miniGameFoodCounter == null)
			{
				this.miniGameFoodCounter = UnityEngine.Object.FindObjectOfType<MiniGameFoodCounter>();
			}
			this.miniGameFoodCounter.NegativeScore();
		}
		// After a reverse play, ResetToBeginning moves the tween to full alpha, so the final
		// PlayReverse fades from 1 to 0.
		this.alphaTween.PlayReverse();
		this.alphaTween.ResetToBeginning();
		this.alphaTween.PlayReverse();
	}

	public void Hit()
	{
		// The collider is turned off first, so each spawn is processed at most once.
		base.GetComponent<Collider>().enabled = false;
		base.CancelInvoke("InternalDie");
		this.FadeAndDie();
		this.game.ProcessNote(this);
	}
}
