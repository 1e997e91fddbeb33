/*
 * Spawns a droplet from the attached SimplePool at each position, with a random sprite, offset and
 * uniform size. The positions are gathered from this object's children in Start. OnDrawGizmos
 * draws the create range around each child in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpitCreator : MonoBehaviour
{
	public float createRange;

	[Header("Size Variation")]
	public Vector3 minSize;

	public Vector3 maxSize;

	[Header("Prefabs")]
	public GameObject spitDroplet;

	private SimplePool pool;

	public Vector3 variation;

	[Header("Gizmo Control")]
	public bool showGizmo = true;

	[Header("Spit Positions")]
	public List<Transform> positions = new List<Transform>();

	private void Start()
	{
		this.pool = base.GetComponent<SimplePool>();
		// Children are appended to any entries already in the list.
		foreach (Transform item in base.transform)
		{
			this.positions.Add(item);
		}
	}

	public void Spit()
	{
		this.variation = Vector3.zero;
		foreach (Transform current in this.positions)
		{
			GameObject gameObject = this.pool.CreateObject(Vector3.zero, Quaternion.identity, true);
			// The integer upper bound is exclusive, so num is 0, 1 or 2.
			int num = UnityEngine.Random.Range(0, 3);
			if (num == 0)
			{
				gameObject.GetComponent<UISprite>().spriteName = "spit1";
			}
			if (num == 1)
			{
				gameObject.GetComponent<UISprite>().spriteName = "spit2";
			}
			if (num == 2)
			{
				gameObject.GetComponent<UISprite>().spriteName = "spit3";
			}
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			this.variation = current.transform.localPosition;
			// The offset is within ±createRange times 10 local units, so a createRange of 5 gives
			// up to ±50.
			this.variation.x += UnityEngine.Random.Range(-this.createRange * 10f, this.createRange * 10f);
			this.variation.y += UnityEngine.Random.Range(-this.createRange * 10f, this.createRange * 10f);
			gameObject.transform.localPosition = this.variation;
			this.variation = Vector3.one;
			// Only minSize.x and maxSize.x are read. y copies x, and z stays 1.
			this.variation.x = UnityEngine.Random.Range(this.minSize.x, this.maxSize.x);
			this.variation.y = this.variation.x;
			gameObject.transform.localScale = this.variation;
		}
	}

	private void OnDrawGizmos()
	{
		if (!this.showGizmo)
		{
			return;
		}
		Gizmos.color = Color.red;
		foreach (Transform transform in base.transform)
		{
			// The gizmo radius is createRange/100 world units, a different scale from the spawn
			// offset.
			Gizmos.DrawWireSphere(transform.position, this.createRange / 100f);
		}
	}
}
