using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ParralaxCameraEffect : MonoBehaviour
{
    public bool _debug;

    [Range(-20, 20)]
    public float debugTheta;

    [Range(-20, 20)]
    public float debugPhi;

    public static GameObject camera3DInstance;

	public float pivotDist = 5.0f;

	// Used by the camera rotation effect
	public Vector3 lowPassValue = Vector3.zero;
	private float AccelerometerUpdateInterval = 1.0f / 30.0f;
	private float LowPassKernelWidthInSeconds = 0.36f;
	private float LowPassFilterFactor = 0.08f;

    /// <summary>
    /// These are degrees converted with 3.14: 3° gives about 0.052 rad and 15° about 0.262 rad.
    /// They are static and shared, and SetMaxHorizontal and SetMaxVertical change them.
    /// </summary>
    public static float maxTheta = 3f * 1f * 3.14f / 180.0f;
    public static float maxPhi = 15f * 1f * 3.14f / 180.0f;

	private Vector3 pivotPos;
	private Vector3 destPivotPos;
	private float destPivotDist;
    private bool useGyro;
    private float theta;
    private float phi;
	private float pivotXRotOffset;
	private float destPivotXRotOffset;
	private bool cameraOverride;
	private Vector3 restorePosition;
	private bool deviceEnabled;
	public float lerpSpeed = 5.0f;        // Used for camera tweening movement

    void Awake()
    {
		pivotPos = destPivotPos = transform.position + transform.forward * pivotDist;
		destPivotDist = pivotDist;
		pivotXRotOffset = transform.eulerAngles.x;
    }

    // Use this for initialization
    void Start()
    {
        camera3DInstance = gameObject;

		// 1/30 divided by 0.36 is about 0.093 blend per step, which replaces the 0.08 default.
		LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds; // tweakable

		// The filter is seeded with the current reading so the camera does not sweep from zero at
		// start.
		lowPassValue = Input.acceleration;

        deviceEnabled = true;

		if (SystemInfo.supportsGyroscope)
		{
			useGyro = true;
			Input.gyro.enabled = true;
			WelteTix.DebugLog.Info("Gyro available", WelteTix.DebugType.System);
		}

        if (!SystemInfo.supportsAccelerometer)
        {
			WelteTix.DebugLog.Info("No accelerometer - disable component", WelteTix.DebugType.System);
            deviceEnabled = false;
        }

        // Disable gyro on debug devices
        if (SystemModule.Instance != null && SystemModule.Instance.IsDebugDevice)
        {
            deviceEnabled = false;
        }
    }

    private float tanh(float x)
    {
        float ex = Mathf.Pow(2.71828f, -2 * x);
        return (1 - ex) / (1 + ex);
    }

	// THIS MUST BE FixedUpdate WITH APPLIED ZOOM EFFECT
	void FixedUpdate()
	{
		UpdateLowPassFilterAccelerometer();

		// The filter keeps running during an override so the view resumes without a jump.
		if (cameraOverride)
			return;
		
		pivotDist = Mathf.Lerp(pivotDist, destPivotDist, Time.deltaTime * lerpSpeed);
		pivotPos = Vector3.Lerp(pivotPos, destPivotPos, Time.deltaTime * lerpSpeed);
		pivotXRotOffset = Mathf.Lerp(pivotXRotOffset, destPivotXRotOffset, Time.deltaTime * lerpSpeed);

		// The +0.8 makes a z reading of -0.8 (the disabled value) produce zero vertical tilt.
		theta = lowPassValue.z + 0.8f;
		phi = lowPassValue.x;

		float g = 0.3f;
		theta *= g;
		phi *= g;

		// Soft clamp: small tilts pass almost linearly, and large ones level off at ±maxTheta.
		theta = maxTheta * tanh(theta / maxTheta);
		phi = maxPhi * tanh(phi / maxPhi);

		if (_debug)
		{
			theta = debugTheta * 3.14f / 180;
			phi = debugPhi * 3.14f / 180;
		}

		// 1.57 is roughly a quarter turn, and the stored camera pitch is added on top of it.
		theta = theta + 1.57f;
		theta += pivotXRotOffset * Mathf.Deg2Rad;
		Vector3 newPos = pivotPos;
		float sinTheta = Mathf.Sin(theta);
		Vector3 newPosOff = Vector3.zero;
		newPosOff.x = pivotDist * sinTheta * Mathf.Cos(-phi);
		newPosOff.y = pivotDist * sinTheta * Mathf.Sin(-phi);
		newPosOff.z = -pivotDist * Mathf.Cos(theta);
		// The spherical offset axes are remapped onto world axes here.
		newPos.x += newPosOff.y;
		newPos.y += newPosOff.z;
		newPos.z += -newPosOff.x;

		transform.position = newPos;
		transform.LookAt(pivotPos);
	}

	/// <summary>
	/// Transitions the camera to new position in a fixed manner.
	/// To be used when not in center screens, such as when moving to a new camera location or zooming into spinners.
	/// </summary>
	/// <param name="cameraPosition">New camera transform.</param>
	/// <param name="tween">If false, the camera jumps to the new position immediately.</param>
	public void SetNewPosition(Transform cameraPosition, bool tween = false)
	{
		// To make the movement smoother, we find the distance between the normal and target transforms in the XZ plane.
		// This means that subsequent parallax input will be lopsided towards the x,z of the target.
		// In theory, this should work since we'll lerp back to the original position over time.
		Vector3 currPos = cameraPosition.position;
		currPos.y = 0;
		Vector3 destPos = cameraPosition.forward;
		destPos.y = 0;
		// The forward direction must not point straight up or down, because its horizontal length
		// is the divisor.
		float distRatio = currPos.magnitude / destPos.magnitude;

		destPivotPos = cameraPosition.position + cameraPosition.forward * distRatio;
		destPivotDist = cameraPosition.position.magnitude;
		destPivotXRotOffset = cameraPosition.eulerAngles.x;

		if (!tween)
		{
			this.transform.position = cameraPosition.position;
			this.transform.localRotation = cameraPosition.rotation;
			pivotPos = destPivotPos;
			pivotDist = destPivotDist;
			pivotXRotOffset = destPivotXRotOffset;
		}
	}

	public void OverrideFixedCameraPosition(Vector3 position, Vector3 lookAt)
	{
		// Rotation needs no saving, because FixedUpdate calls LookAt every step once the override
		// ends.
		restorePosition = this.transform.localPosition;

		this.transform.localPosition = position;
		this.transform.LookAt(lookAt);

		cameraOverride = true;
	}

	public void CancelCameraOverridePosition()
	{
		cameraOverride = false;
		this.transform.localPosition = restorePosition;
	}

	private void UpdateLowPassFilterAccelerometer()
	{
        if (deviceEnabled) { 
            lowPassValue = Vector3.Lerp(lowPassValue, useGyro ? Input.gyro.gravity : Input.acceleration, LowPassFilterFactor);
        }
        else
        {
            // This fixed reading gives zero tilt on both axes, which keeps the camera level.
            lowPassValue = new Vector3(0, 0, -0.8f);
        }
    }

    /// <summary>
    /// Takes degrees and stores radians.
    /// </summary>
    public static void SetMaxHorizontal(float maxPhi)
    {
        ParralaxCameraEffect.maxPhi = maxPhi * 3.14f / 180.0f;
    }

    public static void SetMaxVertical(float maxTheta)
    {
        ParralaxCameraEffect.maxTheta = maxTheta * 3.14f / 180.0f;
    }
}
