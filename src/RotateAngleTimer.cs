using UnityEngine;

/// <summary>
/// Every IntervalTime seconds the object snaps to identity and then spins one full turn about z.
/// </summary>
public class RotateAngleTimer : MonoBehaviour
{
	public Vector3			RotationVector			= new Vector3(0.0f, 0.0f, 360.0f);
	public float			IntervalTime			= 3.8f;	// set to 3.8f above 15.2f we hit slow-down
	
	private bool			_rotating				= false;
	private float			_rotatedAngle			= 0.0f;

	// Use this for initialization
	void Start ()
	{
		InvokeRepeating("TriggerRotation", IntervalTime, IntervalTime);
	}

	void TriggerRotation()
	{
		transform.localRotation = Quaternion.identity;
		_rotatedAngle = 0.0f;
		_rotating = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_rotating == false)
		{
			return;
		}
		
		transform.Rotate(RotationVector * Time.deltaTime);
		_rotatedAngle += Mathf.Abs(RotationVector.z * Time.deltaTime);

		// Spinning stops once the accumulated z rotation passes 359. At 360 degrees per second that takes about
		// one second, which must stay shorter than IntervalTime.
		if (_rotatedAngle > 359.0f)
		{
			transform.localRotation = Quaternion.identity;
			_rotating = false;
		}
	}

	void OnDestroy()
	{
		CancelInvoke("TriggerRotation");
	}
}
