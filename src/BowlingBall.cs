/*
 * Lets the player aim and launch a bowling ball by touch, then plays its rolling sounds. Update
 * compares UICamera's touch count with the previous frame's. A rise that starts on the ball marks
 * it as grabbed and records where the touch meets an aiming plane. A fall releases it and turns
 * the drag into a velocity for Launch. While isDragging is set and the ball has not launched, the
 * ball follows the touch sideways. Launch brings the forward speed into a fixed range before
 * applying it. Contact with a pin or the reset collider stops the rolling loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class BowlingBall : MonoBehaviour
{
    private Rigidbody rb;
    private RigidbodyConstraints originalConstraints;
    private float distanceToScreen;
    private float dragDistance;
    private float launchSpeedX, launchSpeedZ;
    private bool isApple;
    private Vector3 dragStart;
    private Vector3 dragEnd;
    private Vector3 launchVelocity;
    private Vector3 launchVelocityWithDampen;
    private Ray ray;
    private RaycastHit hit;
    private float dampen;
    /// <summary>
    /// Together with zIntersec this is the normal of the aiming plane used by
    /// GetScreenPositionOnPlane, tilted slightly back from straight up, and the plane passes
    /// through inPoint.
    /// </summary>
    private readonly float yIntersec = 1f;
    private readonly float zIntersec = -0.265f;
    public bool isDragging;
    private bool hasLaunched;
    private Vector3 inPoint = new Vector3(0,-5,5);
    private List<Vector3> linePositions = new List<Vector3>();
    private int touchCount;
    private int previousTouchCount;
    public GameObject bowlingArrowPivot;
    public float clickBuffer = 1.5f;
    public float clickLaunchSpeed = 33.333f;
    public AudioClip[] rollSfx;
    [SerializeField]
    private AudioSource rollAudioSource;
    [SerializeField]
    private AudioSource rollLoopAudioSource;

    // Use this for initialization
    void Start ()
    {
        rb = GetComponent<Rigidbody>();
        distanceToScreen = Camera.main.WorldToScreenPoint(gameObject.transform.position).z;
        originalConstraints = rb.constraints;
        hasLaunched = false;
        // The aiming arrow stays visible only until the ball is launched.
        bowlingArrowPivot.SetActive(!hasLaunched);
    }
	
	// Update is called once per frame
	void Update ()
    {
        touchCount = UICamera.touchCount;

        GetScreenPositionOnPlane(UICamera.lastTouchPosition);

        // During a screen wipe, dragging, grabbing and releasing are all skipped.
        if(ScreenWipeManager.Instance.isInWipeState)
        {
            return;
        }

        //Move the ball left and right
        if (isDragging && !hasLaunched)
        {
            // Only x follows the touch, clamped to -1.5..1.5, while y and z keep the ball's
            // current values.
            transform.position = ClampVector3(Camera.main.ScreenToWorldPoint(new Vector3(UICamera.lastTouchPosition.x, Camera.main.WorldToScreenPoint(gameObject.transform.position).y, distanceToScreen)), new Vector3(-1.5f,transform.position.y,transform.position.z), new Vector3(1.5f,transform.position.y,transform.position.z));
        }

        //Touch begins
        if (touchCount > 0 && touchCount > previousTouchCount && !hasLaunched)
        {
            previousTouchCount = touchCount;
            ray = Camera.main.ScreenPointToRay(UICamera.lastTouchPosition);

            //Was the user touching the bowling ball?
            if (Physics.Raycast(ray, out hit) && hit.transform == transform)
            {
                isApple = true;
                linePositions.Clear();
                dragStart = GetScreenPositionOnPlane(UICamera.lastTouchPosition);
                // While held, the ball is frozen in rotation and in x and y.
                rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionX;
            }
        }

        //Touch ends
        if (touchCount < previousTouchCount)
        {
            previousTouchCount = touchCount;

            if(isApple)
            {
                //Last touch position
                hasLaunched = true;

                dragEnd = GetScreenPositionOnPlane(UICamera.lastTouchPosition);
                rb.constraints = originalConstraints;
                dragDistance = Vector3.Distance(dragStart, dragEnd);

                //User clicked not dragged
                if (dragDistance >= -clickBuffer && dragDistance <= clickBuffer)
                {
                    launchSpeedX = 0;
                    launchSpeedZ = clickLaunchSpeed;
                    launchVelocity = new Vector3(launchSpeedX, 0, launchSpeedZ);
                }
                //User dragged
                else
                {
                    Debug.DrawLine(transform.position, dragEnd, Color.red, 2f);
                    Vector3 direction = dragEnd - transform.position;
                    float magnitude = direction.magnitude;
                    Vector3 directionVector = direction.normalized;
                    // Direction times magnitude is the offset itself, so the velocity is the
                    // vector from the ball to the release point with y removed. For example, a
                    // release 2 units right and 20 ahead gives (2, 0, 20).
                    launchVelocity = directionVector * magnitude;
                    launchVelocity.Set(launchVelocity.x, 0, launchVelocity.z);
                }

                Launch(launchVelocity);
                bowlingArrowPivot.SetActive(!hasLaunched);
                isApple = false;
            }
        }
	}

    private void DrawFingerPath()
    {
        if (linePositions.Count > 2)
        {
            for (int i = 1; i < linePositions.Count; i++)
            {
                Debug.DrawLine(linePositions[i - 1], linePositions[i], Color.blue, 5);
            }
        }
    }

    //Gets the touch position projected onto the plane in world space
    private Vector3 GetScreenPositionOnPlane(Vector3 screenPos)
    {
        Plane PlaneObj = new Plane(new Vector3(0, yIntersec, zIntersec), inPoint);
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        float dist;
        Vector3 worldPos = Vector3.zero;
        // A ray that misses the plane leaves worldPos at Vector3.zero.
        if (PlaneObj.Raycast(ray, out dist))
        {
            worldPos = ray.GetPoint(dist);
            Debug.DrawLine(worldPos, Camera.main.transform.position, Color.red);
        }
        return worldPos;
    }

    public void Launch(Vector3 velocity)
    {
        //If added velocity is too great, dampen the velocity value
        if (velocity.z > clickLaunchSpeed)
        {
            dampen = clickLaunchSpeed / velocity.z;
            launchVelocityWithDampen = new Vector3(velocity.x*dampen, 0, velocity.z*dampen);
            rb.velocity = launchVelocityWithDampen;
        }

        //Bowling ball is too slow, add more velocity so it is below max velocity
        else if (velocity.z < 15)
        {
            if (velocity.z <= 0)
            {
                velocity = new Vector3(0, 0, 15);
            }
            dampen = 15 / velocity.z;
            launchVelocityWithDampen = new Vector3(velocity.x * dampen, 0, velocity.z * dampen);
            rb.velocity = launchVelocityWithDampen;
        }
        //No clamping needed
        else
        {
            rb.velocity = velocity;
        }

        rollAudioSource.clip = rollSfx[Random.Range(0,rollSfx.Length)];
        rollAudioSource.Play();
        // The loop volume follows forward speed as a fraction of clickLaunchSpeed, so a launch at
        // 15 plays at about 0.45 of full volume.
        rollLoopAudioSource.volume = rb.velocity.z / clickLaunchSpeed;
        rollLoopAudioSource.Play();
        rb.useGravity = true;
    }

    Vector3 ClampVector3(Vector3 vec, Vector3 min, Vector3 max)
    {
        return Vector3.Min(max, Vector3.Max(min, vec));
    }

    private void OnCollisionEnter(Collision collision)
    {
        // A hit on any Pin-tagged collider silences the rolling loop.
        if(collision.collider.tag == "Pin")
        {
            if(rollLoopAudioSource.isPlaying)
            {
                rollLoopAudioSource.Stop();
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.name == "BowlingResetCollider")
        {
            if (rollLoopAudioSource.isPlaying)
            {
                rollLoopAudioSource.Stop();
            }
        }
    }
}
