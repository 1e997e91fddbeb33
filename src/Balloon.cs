/*
 * Drives a physics balloon that the player can drag or tap to deflate, and reports which balloon
 * holds the UI's focus. Update watches UICamera's touch count: a rise begins a press and raycast,
 * a steady count while this balloon is grabbed drags it, and a fall ends the press, where a short
 * press on this balloon is a tap. A tap sets the deflating flags; when node is set, FixedUpdate
 * then pushes and spins the balloon and starts Deflate, which shrinks it, destroys it and
 * decrements the game's remaining-balloon count. Collisions with other balloons play bounce sounds
 * and count towards a UI flag.
 */
using UnityEngine;
using System.Collections;

public class Balloon : MonoBehaviour
{
    public bool isDeflating;
    public bool hasStartedDeflating;

    public Transform node;
    public float force = 20f;
    public float speed = 20f;

    public AudioClip[] deflateClips;
    public AudioClip[] bounceClips;

    private Rigidbody rb;
    private Ray ray;
    private RaycastHit hit;

    private float distanceToScreen;

    private bool isDragging;
    private bool startTimer;
    private bool playDeflateAudio;

    private AudioSource audioSource;

    private float timer;

    private CharacterGameUI_Activity_Balloons gameUI;
    private CharacterGame_Activity_Balloons game;

    private int bounceCount;

    private int touchCount;
    private int previousTouchCount;

    int range;
    
    void Start()
    {
        rb = GetComponent<Rigidbody>();

        // Screen-space depth of the balloon at Start; drag targets are projected back at this
        // depth, so dragging keeps that distance from the camera.
        distanceToScreen = Camera.main.WorldToScreenPoint(gameObject.transform.position).z;

        audioSource = GetComponent<AudioSource>();

        // Integer Random.Range excludes the maximum, so range is 0 or 1 and picks the spin
        // direction used while deflating.
        range = Random.Range(0, 2);
    }

    void OnEnable()
    {
        gameUI = FindObjectOfType<CharacterGameUI_Activity_Balloons>();
        game = FindObjectOfType<CharacterGame_Activity_Balloons>();

        bounceCount = 0;
    }

    void FixedUpdate()
    {
        // A small downward acceleration applied half a unit below the centre in local space, so
        // besides sinking slowly the balloon gets a turning force that depends on its tilt.
        rb.AddForceAtPosition(new Vector3(0f, -0.25f, 0f), rb.transform.TransformPoint(new Vector3(0f, -0.5f, 0f)), ForceMode.Acceleration);

        if(node != null)
        {
            if (isDeflating)
            {
                // Points from node to the balloon, so the push drives it away from node, growing
                // with distance and speed.
                Vector3 direction = rb.transform.position - node.transform.position;
                rb.AddForceAtPosition(direction * (Time.deltaTime * speed), node.position, ForceMode.Acceleration);

                if (range == 0)
                    rb.AddTorque(Vector3.forward * Time.deltaTime);
                else
                    rb.AddTorque(Vector3.back * Time.deltaTime);

                // hasStartedDeflating is set together with isDeflating on a tap; clearing it here
                // makes Deflate start only once.
                if (hasStartedDeflating)
                {
                    StartCoroutine(Deflate());
                    hasStartedDeflating = false;
                }
            }
        }
    }

    void Update()
    {
        touchCount = UICamera.touchCount;

        if(startTimer)
        {
            timer += Time.deltaTime;
        }

        // A rise in touch count is a new press: the ray from the last touch position decides
        // whether this balloon was grabbed, and the tap timer starts whether or not it was hit.
        if(touchCount > previousTouchCount)
        {
            previousTouchCount = touchCount;

            ray = Camera.main.ScreenPointToRay((Vector3)UICamera.lastTouchPosition);
            startTimer = true;

            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform == transform)
                {
                    isDragging = true;
                }
            }
        }

        if (touchCount == previousTouchCount && isDragging)
        {
            // Velocity is the gap to the touch's world point times force, so the balloon is pulled
            // towards the finger rather than snapped; e.g. a gap of 0.1 with force 20 gives speed
            // 2.
            rb.velocity = (Camera.main.ScreenToWorldPoint(new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, distanceToScreen)) - transform.position) * force;
            gameUI.currentBalloon = transform;
            gameUI.balloonPriority = BalloonPriority.Drag;

            if(!gameUI.hasDraggedBalloon)
            {
                gameUI.hasDraggedBalloon = true;
            }
        }

        // A drop in touch count is a release; if the press's hit was this balloon and it lasted
        // 0.1 s or less, it is a tap that starts deflation, and the collider is turned off.
        if (touchCount < previousTouchCount)
        {
            previousTouchCount = touchCount;

            if (hit.transform == transform)
            {
                if(timer <= 0.1f)
                {
                    isDeflating = true;
                    hasStartedDeflating = true;
                    gameUI.cancelTimer = true;

                    transform.GetComponent<Collider>().enabled = false;
                }
            }

            // This reset of the UI focus runs on every release, whether or not this balloon was
            // touched.
            gameUI.balloonPriority = BalloonPriority.Closest;
            gameUI.currentBalloon = null;

            startTimer = false;
            timer = 0.0f;

            isDragging = false;
        }    
    }

    IEnumerator Deflate()
    {
        if(!playDeflateAudio)
        {
            // playDeflateAudio limits the deflate clip to one play per balloon.
            audioSource.PlayOneShot(deflateClips[Random.Range(0, deflateClips.Length)]);
            playDeflateAudio = true;
        }

        while (transform.localScale.x > 0f && transform.localScale.y > 0 && transform.localScale.z > 0)
        {
            // Shrinks 15 units per second on each axis, so a scale of 30 vanishes in two seconds;
            // the loop stops once any axis reaches zero or below.
            transform.localScale -= new Vector3(30f, 30f, 30f) * (Time.deltaTime /2);
            gameUI.currentBalloon = transform;
            gameUI.balloonPriority = BalloonPriority.Deflate;
            yield return null;
        }

        // Destroy takes effect after the current frame, so the UI reset and the remaining-balloon
        // count below still run.
        Destroy(transform.gameObject);

        gameUI.balloonPriority = BalloonPriority.Closest;
        gameUI.currentBalloon = null;
        game.numberOfBalloonsRemaining--;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only contacts with other Balloon-tagged objects count, and none once deflating; a clip
        // plays only if the source is silent, so rapid bounces do not stack sounds.
        if(collision.gameObject.tag == "Balloon" && !isDeflating)
        {
            if (!audioSource.isPlaying)
            {
                audioSource.PlayOneShot(bounceClips[Random.Range(0, bounceClips.Length)]);
            }

            bounceCount++;

            // Set from the sixth counted bounce on; bounceCount is reset in OnEnable.
            if(bounceCount >= 6)
            {
                if(!gameUI.hasBouncedFiveTimes)
                {
                    gameUI.hasBouncedFiveTimes = true;
                }
            }
        }
    }
}
