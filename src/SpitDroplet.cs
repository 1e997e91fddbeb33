/*
 * A pooled spit drop. Shortly after each enable it resets its scale and alpha, restarts its tweens
 * by message, and then slides down and stretches vertically over five seconds. PoolBack returns it
 * to its pooler.
 */
using System;
using System.Collections;
using UnityEngine;

public class SpitDroplet : Poolable
{
	[Header("Scale")]
	public float minY_scale;

	public float maxY_scale;

	[Header("Movement")]
	public float minY_move;

	public float maxY_move;

	[Header("Time")]
	public float move_time;

	/// <summary>
	/// The table is static and built on the first enable, so its stretch factor between 1.5 and 2
	/// is picked once and shared by all droplets.
	/// </summary>
	private static Hashtable strechHash;

	private void OnEnable()
	{
		if (SpitDroplet.strechHash == null)
		{
			SpitDroplet.strechHash = new Hashtable();
			SpitDroplet.strechHash.Add("time", 5f);
			SpitDroplet.strechHash.Add("amount", new Vector3(1f, UnityEngine.Random.Range(1.5f, 2f), 1f));
			SpitDroplet.strechHash.Add("delay", 0.7f);
		}
		// A random delay of 0 to 0.5 s staggers droplets spawned together.
		base.Invoke("DelayedEnalbe", UnityEngine.Random.Range(0f, 0.5f));
	}

	private void DelayedEnalbe()
	{
		base.transform.localScale = new Vector3(1f, 1f, 1f);
		iTween.Stop(base.gameObject);
		Color color = base.GetComponent<UISprite>().color;
		color.a = 1f;
		base.GetComponent<UISprite>().color = color;
		// Some component on this object must handle both messages, because SendMessage without
		// options requires a receiver.
		base.gameObject.SendMessage("ResetToBeginning");
		base.gameObject.SendMessage("Play");
		iTween.Stop(base.gameObject);
		// Moves down by between 0.5 and 1 unit, easing in.
		iTween.MoveBy(base.gameObject, iTween.Hash(new object[]
		{
			"amount",
			new Vector3(0f, UnityEngine.Random.Range(-0.5f, -1f), 0f),
			"time",
			5f,
			"easetype",
			iTween.EaseType.easeInQuad
		}));
		iTween.ScaleBy(base.gameObject, SpitDroplet.strechHash);
	}

	public void PoolBack()
	{
		this.pooler.PoolMe(base.gameObject);
	}
}
