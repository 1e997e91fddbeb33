/*
 * Moves an object along a figure-eight around its start position, with the size, speed and
 * orientation picked at random in Start.
 */
using System;
using UnityEngine;

public class Figure8Movement : MonoBehaviour {
	
	private Vector3 startPos;
	public Figure8Direction direction = Figure8Direction.HorizontalRight;
	
	[Header("Scale Range")]
	public float scaleMinX = 0.05f;
	public float scaleMaxX = 0.11f;
	public float scaleMinY = 0.15f;
	public float scaleMaxY = 0.21f;

	[Header("Speed Range")]
	public float speedMin = 2;
	public float speedMax = 4;
	private float speed = 1;

	private float time;

	private float xScale = 1;
	private float yScale = 1;

	void Start () {	
		startPos = transform.position;
		
		float xScale = UnityEngine.Random.Range (scaleMinX, scaleMaxX);
		this.xScale = xScale;
		
		float yScale = UnityEngine.Random.Range (scaleMinY, scaleMaxY);
		this.yScale = yScale;

		speed = UnityEngine.Random.Range (speedMin, speedMax);
		// The int overload of Range excludes 4, so one of the enum values 0 to 3 is chosen, and it
		// replaces the direction set in the inspector.
		direction = (Figure8Direction)UnityEngine.Random.Range (0, 4);
	}
	
	void Update () {
		time = Time.timeSinceLevelLoad;
		switch (direction) {
		case Figure8Direction.HorizontalLeft:
			// The first axis runs at half the frequency of the second, which traces the figure
			// eight: with speed 2 at time π/2, the first term is sin(π/2)=1, giving xScale, while
			// the second is sin(π)=0.
			transform.position = startPos + (Vector3.right*Mathf.Sin(time/2*speed)*xScale + Vector3.up*Mathf.Sin(time*speed)*yScale);
			// Rotate adds to the current rotation each frame; forward and back combine into one Z
			// angle, in degrees, equal to the first term minus the second.
			transform.Rotate(Vector3.forward*Mathf.Sin(time/2*speed)*xScale + Vector3.back*Mathf.Sin(time*speed)*yScale);
			break;
		case Figure8Direction.HorizontalRight:
			transform.position = startPos + (Vector3.right*Mathf.Sin(time/2*speed)*xScale - Vector3.up*Mathf.Sin(time*speed)*yScale);
			transform.Rotate(Vector3.forward*Mathf.Sin(time/2*speed)*xScale - Vector3.back*Mathf.Sin(time*speed)*yScale);
			break;
		case Figure8Direction.VerticalUp:
			transform.position = startPos + (Vector3.up*Mathf.Sin(time/2*speed)*xScale - Vector3.right*Mathf.Sin(time*speed)*yScale);
			transform.Rotate(Vector3.forward*Mathf.Sin(time/2*speed)*xScale - Vector3.back*Mathf.Sin(time*speed)*yScale);
			break;
		case Figure8Direction.VerticalDown:
			transform.position = startPos + (Vector3.up*Mathf.Sin(time/2*speed)*xScale + Vector3.right*Mathf.Sin(time*speed)*yScale);
			transform.Rotate(Vector3.forward*Mathf.Sin(time/2*speed)*xScale + Vector3.back*Mathf.Sin(time*speed)*yScale);
			break;
		}
	}
}
