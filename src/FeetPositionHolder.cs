/*
 * Holds a transform for each of four feet and spawns the particle prefab at the chosen foot,
 * slightly below it, with the prefab's own rotation. FeetParticle reads the front-foot transforms
 * from this component.
 */
using System;
using UnityEngine;

public class FeetPositionHolder : MonoBehaviour
{
	public Transform frontRightPos;

	public Transform frontLeftPos;

	public Transform rearRightPos;

	public Transform rearLeftPos;

	public GameObject particle;

	public void FrontRight()
	{
		// The offset is in world units, so a foot at y 1.20 spawns the particle at 1.15.
		UnityEngine.Object.Instantiate<GameObject>(this.particle, this.frontRightPos.position + new Vector3(0f, -0.05f, 0f), this.particle.transform.rotation);
	}

	public void FrontLeft()
	{
		UnityEngine.Object.Instantiate<GameObject>(this.particle, this.frontLeftPos.position + new Vector3(0f, -0.05f, 0f), this.particle.transform.rotation);
	}

	public void RearRight()
	{
		UnityEngine.Object.Instantiate<GameObject>(this.particle, this.rearRightPos.position + new Vector3(0f, -0.05f, 0f), this.particle.transform.rotation);
	}

	public void RearLeft()
	{
		UnityEngine.Object.Instantiate<GameObject>(this.particle, this.rearLeftPos.position + new Vector3(0f, -0.05f, 0f), this.particle.transform.rotation);
	}
}
