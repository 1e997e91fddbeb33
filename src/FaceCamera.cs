/*
 * Each frame aims the object at cam, then turns it 180° about its own up axis.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour {
	public Camera cam;
	
	public FaceCamera()
	{
	}
	
	void Update () {
		if (cam != null) {
			transform.LookAt(cam.transform);
			transform.Rotate(Vector3.up,180);
		}
	}
	
}
