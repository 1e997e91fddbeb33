/*
 * Spawns the particle prefab at the character's front feet, using a FeetPositionHolder taken from
 * the nearest parent Character. That lookup happens only when GameModule.Instance exists;
 * otherwise the serialized posHolder is used.
 */
using System;
using UnityEngine;

public class FeetParticle : MonoBehaviour
{
	public FeetPositionHolder posHolder;

	public GameObject particle;

	private void Start()
	{
		if (GameModule.Instance != null)
		{
			this.posHolder = NGUITools.FindInParents<Character>(base.gameObject).GetComponent<FeetPositionHolder>();
		}
	}

	private void Update()
	{
	}

	public void FrontRight()
	{
		// The copy keeps the prefab's own rotation, not this object's.
		UnityEngine.Object.Instantiate<GameObject>(this.particle, this.posHolder.frontRightPos.position, this.particle.transform.rotation);
	}

	public void FrontLeft()
	{
		UnityEngine.Object.Instantiate<GameObject>(this.particle, this.posHolder.frontLeftPos.position, this.particle.transform.rotation);
	}

	public void RearRight()
	{
	}

	public void RearLeft()
	{
	}
}
