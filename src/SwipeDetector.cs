/*
 * Adds up drag deltas from NGUI touch events and broadcasts OnSwipe whenever the total since the
 * last swipe or press exceeds minSwipeDistance, recording the swipe length and top speed.
 */
using UnityEngine;


public class SwipeDetector : MonoBehaviour 
{
	public float Length;
	public Vector2 deltaPos = Vector3.zero;
	public float minSwipeDistance = 150f;
	bool isDown;
	float lastDragTime;
	public float TopSpeed;

	void OnPress(bool down) 
	{
		isDown = down;
		if (isDown) { lastDragTime = Time.time; deltaPos = Vector2.zero; }
	}
	
	void OnDrag() 
	{
		deltaPos += UICamera.currentTouch.delta;
		float timeSinceLast = Time.time - lastDragTime;
		lastDragTime = Time.time;
		// Speed is pixels per second for one drag step: a 30-pixel step 0.01 s after the last one
		// gives 3000.
		if (timeSinceLast > 0) TopSpeed = Mathf.Max(TopSpeed,UICamera.currentTouch.delta.magnitude/timeSinceLast);
		if (isDown && deltaPos.magnitude > minSwipeDistance /* minimum distance to register */)
		{
			Length = deltaPos.magnitude;
			MessageManager.SendToListeners(new Message(gameObject,MessageID.OnSwipe));
			deltaPos = Vector2.zero;	// reset the deltaPos, so swiping back and forth will be detected
			TopSpeed = 0;
		}
	}
}
